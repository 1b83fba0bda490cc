/*
 * Defines the contract for reading one region row by its integer id.
 */
using MiriNo.Models.Entities;

namespace MiriNo.Repositories
{
    /// <summary>
    /// 地区
    /// </summary>
    public interface IAreasRepo
    {
        AreasEntity GetAreas(int id);
    }
}
