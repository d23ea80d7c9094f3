namespace RalbeDex._0.ReportPirnt
{
    /// <summary>
    /// Controls how rows are merged when printing; the numeric values are fixed explicitly.
    /// </summary>
    public enum CKDMergeTypes
    {
        /// <summary>
        /// 只瓶盖合一行
        /// </summary>
        OnlyMergeBottle=0,
        /// <summary>
        /// 全部合并
        /// </summary>
        MergeAll=1,
        /// <summary>
        /// 不合并
        /// </summary>
        NotMerge=2
       
    }
}
