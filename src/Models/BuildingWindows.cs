/*
 * Models window data as a tree of building, blocks, floors and individual Window entries, where
 * each level above Window is a named, positioned object. Each of those levels has a static factory
 * that seeds a node from a plain BaseNamedObject with an empty child list. Each level also has a
 * DeepCopy that rebuilds the subtree below it, so a copy gets its own child lists and point
 * objects. UserData is copied into a new dictionary, but its values are the same objects as in the
 * source.
 */
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
	public sealed class BuildingWindows : BaseNamedObject, IDeepCopy<BuildingWindows>
	{
		public List<BlockWindows> Blocks { get; set; }

		/// <summary>
		/// Only this factory carries the source's UserData entries into the new node; the block and
		/// floor factories start with an empty dictionary instead. Blocks always starts empty.
		/// </summary>
		public static BuildingWindows GetBuildingWindows(BaseNamedObject baseObject)
		{
			return new BuildingWindows
			{
				Uuid = baseObject.Uuid,
				Name = baseObject.Name,
				Position = baseObject.Position?.DeepCopy(),
				Rotation = baseObject.Rotation?.DeepCopy(),
				UserData = baseObject?.UserData?.ToDictionary(p => p.Key, p => p.Value),
				Blocks = new List<BlockWindows>()
			};
		}

		/// <summary>
		/// Declared with 'new', so a call through a BaseNamedObject reference runs the inherited
		/// DeepCopy, not this one. A null Blocks, UserData, Position or Rotation stays null in the
		/// copy.
		/// </summary>
		public new BuildingWindows DeepCopy()
		{
			return new BuildingWindows
			{
				Uuid = this.Uuid,
				Name = this.Name,
				Position = this.Position?.DeepCopy(),
				Rotation = this.Rotation?.DeepCopy(),
				UserData = this.UserData?.ToDictionary(p => p.Key, p => p.Value),
				Blocks = this.Blocks?.Select(l => l.DeepCopy()).ToList(),
			};
		}
	}

	public sealed class BlockWindows : BaseNamedObject, IDeepCopy<BlockWindows>
	{
		public List<FloorWindows> Floors { get; set; }

		public static BlockWindows GetBlockWindows(BaseNamedObject baseObject)
		{
			return new BlockWindows
			{
				Uuid = baseObject.Uuid,
				Name = baseObject.Name,
				Position = baseObject.Position?.DeepCopy(),
				Rotation = baseObject.Rotation?.DeepCopy(),
                UserData = new Dictionary<string, object>(),
                Floors = new List<FloorWindows>()
			};
		}

		/// <summary>
		/// Same rules as the building copy: each floor is copied through FloorWindows.DeepCopy, and
		/// a null Floors list stays null.
		/// </summary>
		public new BlockWindows DeepCopy()
		{
			return new BlockWindows
			{
				Uuid = this.Uuid,
				Name = this.Name,
				Position = this.Position?.DeepCopy(),
				Rotation = this.Rotation?.DeepCopy(),
				UserData = this.UserData?.ToDictionary(p => p.Key, p => p.Value),
				Floors = this.Floors?.Select(l => l.DeepCopy()).ToList()
			};
		}
	}

	public sealed class FloorWindows : BaseNamedObject, IDeepCopy<FloorWindows>
	{
		public List<Window> Windows { get; set; }

		public static FloorWindows GetFloorWindows(BaseNamedObject baseObject)
		{
			return new FloorWindows
			{
				Uuid = baseObject.Uuid,
				Name = baseObject.Name,
				Position = baseObject.Position?.DeepCopy(),
				Rotation = baseObject.Rotation?.DeepCopy(),
                UserData = new Dictionary<string, object>(),
                Windows = new List<Window>()
			};
		}

		public new FloorWindows DeepCopy()
		{
			return new FloorWindows
			{
				Uuid = this.Uuid,
				Name = this.Name,
				Position = this.Position?.DeepCopy(),
				Rotation = this.Rotation?.DeepCopy(),
				UserData = this.UserData?.ToDictionary(p => p.Key, p => p.Value),
				Windows = this.Windows?.Select(l => l.DeepCopy()).ToList()
			};
		}
	}

	/// <summary>
	/// A single window record: four doubles plus Position and Normal points. It has no Uuid or Name
	/// of its own, so it is identified only by its place in its floor's list.
	/// </summary>
	public sealed class Window : IDeepCopy<Window>
	{
		public double Sunlight { get; set; }

		public double Daylight { get; set; }

		public double Width { get; set; }

		public double Height { get; set; }

		public Point3DDB Position { get; set; }

		public Point3DDB Normal { get; set; }

		/// <summary>
		/// The doubles are copied by value and both points are deep-copied; a null point stays
		/// null.
		/// </summary>
		public Window DeepCopy()
		{
			return new Window
			{
				Sunlight = this.Sunlight,
				Daylight = this.Daylight,
				Width = this.Width,
				Height = this.Height,
				Position = this.Position?.DeepCopy(),
				Normal = this.Normal?.DeepCopy()
			};
		}
	}
}
