/*
 * Maps region rows by their integer primary key; Areas reuses the same mapping under a second type
 * name.
 */
using SqlSugar;

namespace MiriNo.Models.Entities
{
    /// <summary>
    /// 地区
    /// </summary>
    [SugarTable("tb_areas")]
    public class AreasEntity
    {
        [SugarColumn(IsPrimaryKey = true)]
        public int id { get; set; }
    }

    /// <summary>
    /// 同一张地区表（tb_areas）
    /// </summary>
    public class Areas : AreasEntity { }
}
