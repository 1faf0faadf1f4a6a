using Models.Rules;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    public static class UnitsPresetExtensions
    {

        /// <summary>
        /// Only fills Rooms when it is null or empty; an existing list, even a partial one, is left
        /// untouched.
        /// </summary>
        public static void InitRooms(this IUnitPreset unitsPreset)
        {
            if (unitsPreset.Rooms == null || unitsPreset.Rooms.Count == 0)
            {
                // Colors are random per call, so two presets built from the same units get
                // different room colors.
                var rand = new Random();
                // Units with a null Body are skipped, but a Body whose Rooms is null would make
                // SelectMany throw.
                unitsPreset.Rooms = (unitsPreset.Units ?? new List<UnitDefinition>())
                    .Where(o => o.Body != null)
                    .SelectMany(o => o.Body.Rooms)
                    .Select(o => o.Label)
                    .Distinct()
                    .Select(o => new BaseMassingConstant
                    {
                        Type = o,
                        DisplayName = o,
                        Color = $"#{(byte)rand.Next(0, 256):X2}{(byte)rand.Next(0, 256):X2}{(byte)rand.Next(0, 256):X2}"
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Strips from the last dot of the file name, so "a/b.c/file" comes back whole; a path
        /// whose file name has no dot comes back whole.
        /// </summary>
        public static ReadOnlySpan<char> GetPathWithoutExtension(ReadOnlySpan<char> fullPath)
        {
            var position = fullPath.LastIndexOf('.');
            return position <= fullPath.LastIndexOfAny('/', '\\') ? fullPath : fullPath.Slice(0, position);
        }
    }
}
