/*
 * Looks up an area row by id, first making sure the tb_areas table exists, and never returns null:
 * a missing id yields a new, empty AreasEntity.
 */
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.Entities;
using System;
using System.Linq;

namespace MiriNo.Repositories
{
    public class AreasRepo:IAreasRepo
    {
        public AreasEntity GetAreas(int id)
        {
            CreateAreasTable();
            AreasEntity entity = SystemDBContext.Queryable<AreasEntity>().Single(it => it.id == id);
            if(entity == null)
            {
                entity = new AreasEntity();
            }
            return entity;
        }

        /// <summary>
        /// Table setup runs on every lookup; an existing tb_areas table is left untouched, and any
        /// error is swallowed so the query still runs.
        /// </summary>
        private void CreateAreasTable()
        {
            try
            {
                var tables = SystemDBContext.Queryable<sqlite_master>().Where(s => s.Name == "tb_areas" && s.Type == "table"); ;
                if (tables != null && tables.Count() > 0)
                {
                    return;
                }
                SystemDBContext.CodeFirst.SetStringDefaultLength(100).InitTables(typeof(Areas));
            }
            catch (Exception)
            {

            }
        }
    }
}
