/*
 * Carries the stored path of one after-sales image.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 售后图片
    /// </summary>
    public class M_AfterOrderImages
    {
        public string ImagePath { get; set; }
    }
}
