/*
 * Plain data object whose properties match the columns of SQLite's sqlite_master schema table
 * (type, name, tbl_name, rootpage, sql), so rows from it can be mapped here; each property just
 * gets or sets its backing field.
 */
namespace MiriNo.Models
{
    public class sqlite_master
    {
        private string _type;
        private string _name;
        private string tbl_name;
        private int _rootpage;
        private string _sql;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Tbl_name
        {
            get { return tbl_name; }
            set { tbl_name = value; }
        }

        public int Rootpage
        {
            get { return _rootpage; }
            set { _rootpage = value; }
        }

        public string Sql
        {
            get { return _sql; }
            set { _sql = value; }
        }

        /// <summary>
        /// The public parameterless constructor lets mappers create an instance first and fill
        /// properties afterward.
        /// </summary>
        public sqlite_master()
        {
        }
    }
}
