/*
 * Holds thirteen numeric tuning values for a puzzle solver, which Newtonsoft.Json reads and writes
 * under snake_case key names and which MongoDB also stores. GetDefault builds a fresh instance
 * with preset values. DeepCopy returns an independent copy; every field is a float or int, so a
 * member-wise copy is enough.
 */
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;


namespace Platform.Nemesis.DAL.Models
{
    /// <summary>
    /// Lets stored documents that carry fields this class lacks still deserialize, so removing a
    /// property here does not break reading older records.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class PuzzleSolverConfig : IDeepCopy<PuzzleSolverConfig>
    {
        /// <summary>
        /// Each JsonProperty name fixes the JSON key independently of the C# name, so renaming a
        /// property is invisible to JSON, but changing a PropertyName breaks anything still sending
        /// or expecting the old key.
        /// </summary>
        [JsonProperty(PropertyName = "linear_graph_threshold")]
        public float LinearGraphThreshold { get; set; }
        [JsonProperty(PropertyName = "corner_out_threshold")]
        public float CornerOutThreshold { get; set; }
        [JsonProperty(PropertyName = "corner_inn_threshold")]
        public float CornerInnThreshold { get; set; }
        /// <summary>
        /// Integer limit; its default of 1,000,000 is far larger than the other defaults in
        /// GetDefault.
        /// </summary>
        [JsonProperty(PropertyName = "max_inter_path_num")]
        public int MaxInterPathNum { get; set; }
        [JsonProperty(PropertyName = "cover_weight")]
        public float CoverWeight { get; set; }
        [JsonProperty(PropertyName = "out_weight")]
        public float OutWeight { get;set; }
        [JsonProperty(PropertyName = "over_weight")]
        public float OverWeight { get; set; }
        [JsonProperty(PropertyName = "corner_cover_weight")]
        public float CornerCoverWeight { get; set; }
        [JsonProperty(PropertyName = "corner_out_weight")]
        public float CornerOutWeight { get; set; }
        [JsonProperty(PropertyName = "corner_over_weight")]
        public float CornerOverWeight { get; set; }
        [JsonProperty(PropertyName = "loss_mix_weight")]
        public float LossMixWeight { get; set; }
        [JsonProperty(PropertyName = "get_n_first_paths")]
        public int GetNFirstPaths { get; set; }
        [JsonProperty(PropertyName = "get_n_best_corners")]
        public int GetNBestCorners { get; set; }

        /// <summary>
        /// Builds a new object on every call, so a caller may change the result without affecting
        /// defaults handed to other callers.
        /// </summary>
        public static PuzzleSolverConfig GetDefault()
        {
            return new PuzzleSolverConfig()
            {
                LinearGraphThreshold = 0.45f,
                CornerOutThreshold = 0.8f,
                CornerInnThreshold = 0.8f,
                MaxInterPathNum = 1000000,
                CoverWeight = 0.8f,
                OutWeight = 0.9f,
                OverWeight = 1f,
                CornerCoverWeight = 1f,
                CornerOutWeight = 0.5f,
                CornerOverWeight = 1.3f,
                LossMixWeight = 0f,
                GetNFirstPaths = 25,
                GetNBestCorners = 25
            };
        }

        /// <summary>
        /// Any property added to the class must also be listed here, or copies will silently carry
        /// that type's default, such as 0 or 0f.
        /// </summary>
        public PuzzleSolverConfig DeepCopy()
        {
            return new PuzzleSolverConfig()
            {
                LinearGraphThreshold = LinearGraphThreshold,
                CornerOutThreshold = CornerOutThreshold,
                CornerInnThreshold = CornerInnThreshold,
                MaxInterPathNum = MaxInterPathNum,
                CoverWeight = CoverWeight,
                OutWeight = OutWeight,
                OverWeight = OverWeight,
                CornerCoverWeight = CornerCoverWeight,
                CornerOutWeight = CornerOutWeight,
                CornerOverWeight = CornerOverWeight,
                LossMixWeight = LossMixWeight,
                GetNFirstPaths = GetNFirstPaths,
                GetNBestCorners = GetNBestCorners
            };
        }
    }
}
