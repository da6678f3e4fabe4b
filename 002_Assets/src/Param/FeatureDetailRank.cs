namespace Param
{
    /// <summary>
    /// ジョブのランク（FeaturesElement.jobRank の値）
    /// </summary>
    public static class FeatureDetailRank
    {
        public const int C3 = 3;    // 3次職
    }
}
