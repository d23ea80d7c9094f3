/*
 * One dictionary entry: an integer Fid and its name.
 */
using System;

namespace RalbeDex._0.Model
{
    /// <summary>
    /// 字典项
    /// </summary>
    public class S_dictionary
    {
        public int Fid { get; set; }
        public string FName { get; set; }
    }
}
