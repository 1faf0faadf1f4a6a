using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform.Nemesis.DAL.Models
{
    // geometry
    [BsonIgnoreExtraElements]
    public sealed class Geometry : IDeepCopy<Geometry>
    {
        /// <summary>
        /// Parameters
        /// </summary>
        public Parameters Parameters
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public Geometry DeepCopy()
        {
            // Holds the extrusion parameters. A null Parameters copies as null.
            return new Geometry
            {
                Parameters = Parameters?.DeepCopy()
            };
        }
    }

    // attributes
    [BsonIgnoreExtraElements]
    public sealed class Attributes : IDeepCopy<Attributes>
    {
        /// <summary>
        /// Geometry object
        /// </summary>
        public GeometryObject Position
        {
            get;
            set;
        }

        /// <summary>
        /// geometry object
        /// </summary>
        public GeometryObject Uv
        {
            get;
            set;
        }

        /// <summary>
        /// geometry object
        /// </summary>
        public GeometryObject Normal
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public Attributes DeepCopy()
        {
            // Each buffer is copied on its own. Any missing buffer stays null in the copy.
            return new Attributes() { Position = Position?.DeepCopy(), Uv = Uv?.DeepCopy(), Normal = Normal?.DeepCopy() };
        }
    }

    // geometry
    [BsonIgnoreExtraElements]
    public sealed class GeometryObject : IDeepCopy<GeometryObject>
    {
        /// <summary>
        /// Количество вершин необходимых для одного элемента. Например, вершина, состоит из координат x, y и z, поэтому itemSize должен равняться 3.
        /// </summary>
        public int ItemSize
        {
            get;
            set;
        }

        /// <summary>
        /// Тип объекта
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Значение true говорит о том, что значения были нормализованы в диапазоне [0 .. 255] и преобразованы в [0.0f .. 1.0f].
        /// </summary>
        public bool Normalized
        {
            get;
            set;
        }

        /// <summary>
        /// Массив вершин, состоящий из чисел с плавающей точкой.
        /// </summary>
        public List<double> Array
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public GeometryObject DeepCopy()
        {
            // Describes a flat numeric buffer. With ItemSize 3, an Array of 9 values holds 3
            // items.
            var geometryObject = new GeometryObject
            {
                ItemSize = ItemSize,
                Type = Type,
                Normalized = Normalized
            };
            // Doubles are value types, so copying the list is enough to detach the copy from the
            // source.
            geometryObject.Array = Array?.Select(v => v).ToList();
            return geometryObject;
        }
    }

    // parameters
    [BsonIgnoreExtraElements]
    public sealed class Parameters : IDeepCopy<Parameters>
    {
        /// <summary>
        /// GeometryParameter
        /// </summary>
        public Options Options
        {
            get;
            set;
        }

        /// <summary>
        /// Carries no description. It is the outline and holes that are extruded using Options.
        /// </summary>
        public GeometryShape Shapes
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public Parameters DeepCopy()
        {
            return new Parameters
            {
                Options = Options?.DeepCopy(),
                Shapes = Shapes?.DeepCopy()
            };
        }
    }

    /// <summary>
    /// Extrusion settings. Depth is the extrusion length and Steps the number of subdivisions along
    /// it.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class Options : IDeepCopy<Options>
    {
        /// <summary>
        /// Кол-во шагов
        /// </summary>
        public int Steps
        {
            get;
            set;
        }

        /// <summary>
        /// Высот
        /// </summary>
        public double Depth
        {
            get;
            set;
        }

        /// <summary>
        /// Наличие скоса
        /// </summary>
        public bool BevelEnabled
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public Options DeepCopy()
        {
            return new Options
            {
                Steps = Steps,
                Depth = Depth,
                BevelEnabled = BevelEnabled
            };
        }
    }

    /// <summary>
    /// Outline with holes, exposed through IContour as an external loop and internal loops.
    /// </summary>
    [BsonIgnoreExtraElements]
    public sealed class GeometryShape : IContour, IDeepCopy<GeometryShape>
    {
        /// <summary>
        /// holes
        /// </summary>
        public List<List<Point2DDB>> Holes
        {
            get;
            set;
        }

        /// <summary>
        /// Shape
        /// </summary>
        public List<Point2DDB> Shape
        {
            get;
            set;
        }

        /// <summary>
        /// external loop
        /// </summary>
        /// <returns></returns>
        public List<Point2DDB> ExternalLoop() => Shape;

        /// <summary>
        /// internal loops
        /// </summary>
        /// <returns></returns>
        public List<List<Point2DDB>> InternalLoops() => Holes;

        /// <inheritdoc/>
        public GeometryShape DeepCopy()
        {
            // Nested hole lists are rebuilt point by point, so edits to the copy never reach the
            // source.
            var geometryShape = new GeometryShape();
            geometryShape.Shape = Shape?.Select(l => l.DeepCopy()).ToList();
            geometryShape.Holes = Holes?.Select(l => l.Select(h => h.DeepCopy()).ToList()).ToList();
            return geometryShape;
        }
    }
}
