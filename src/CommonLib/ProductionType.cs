namespace RalbeDex._0.CommonLib
{
    /// <summary>
    /// 产品类型。前三个成员按声明顺序就是库里存的类型号（ProductionManager 用下拉框序号保存）。
    /// </summary>
    public enum ProductionType
    {
        /// <summary>
        /// 羊血
        /// </summary>
        SheepBlood = 0,
        /// <summary>
        /// 马血
        /// </summary>
        HorseBlood = 1,
        /// <summary>
        /// 其他商品
        /// </summary>
        ProductinType_III = 2,
        /// <summary>
        /// 全部类型（标签打印选“其他”时）
        /// </summary>
        all = 3
    }
}
