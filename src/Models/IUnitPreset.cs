/*
 * Contract for a preset holding a list of unit definitions and a list of room constants.
 */
using Models.Rules;
using System.Collections.Generic;

namespace Platform.Nemesis.DAL.Models
{
    public interface IUnitPreset
    {
        List<UnitDefinition> Units { get; set; }

        List<BaseMassingConstant> Rooms { get; set; }
    }
}
