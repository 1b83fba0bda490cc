// Stand-in for the SqlSugar ORM (not served): only the calls MiriNo's repositories make, run on linq2db over SQLite.
using System.Linq.Expressions;
using System.Reflection;
using LinqToDB;
using LinqToDB.Data;
using LinqToDB.DataProvider.SQLite;
using LinqToDB.Mapping;
using LinqToDB.Metadata;

namespace SqlSugar;

public enum OrderByType { Asc, Desc }

[AttributeUsage(AttributeTargets.Class)]
public class SugarTable(string tableName) : Attribute
{
    public string TableName { get; } = tableName;
}

[AttributeUsage(AttributeTargets.Property)]
public class SugarColumn : Attribute
{
    public bool IsPrimaryKey { get; set; }
    public bool IsIdentity { get; set; }
    public bool IsIgnore { get; set; }
    public bool IsNullable { get; set; }
    public string? ColumnName { get; set; }
    public string? ColumnDataType { get; set; }
    public int Length { get; set; }
}

public class MappingTable
{
    public string EntityName { get; set; } = "";
    public string DbTableName { get; set; } = "";
}

public class MappingTableList : List<MappingTable>
{
    public void Add(string entityName, string dbTableName) => Add(new MappingTable { EntityName = entityName, DbTableName = dbTableName });
}

/// <summary>A client on one SQLite file; each command opens and closes its own connection.</summary>
public class SqlSugarClient(string connectionString) : IDisposable
{
    static readonly MappingSchema Schema = NewSchema();
    internal readonly DataOptions Options = new DataOptions().UseSQLite(connectionString, SQLiteProvider.Microsoft).UseMappingSchema(Schema);
    internal DataContext Db => db ??= new DataContext(Options);
    DataContext? db;

    public MappingTableList MappingTables { get; } = new();
    public CodeFirst CodeFirst => new(this);

    public SugarQueryable<T> Queryable<T>() where T : class => new(this);
    public SugarInsertable<T> Insertable<T>(T row) where T : class => new(this, [row], null);
    public SugarUpdateable<T> Updateable<T>() where T : class => new(this, null);
    public SugarUpdateable<T> Updateable<T>(T row) where T : class => new(this, row);
    public SugarDeleteable<T> Deleteable<T>() where T : class => new(this);
    public SugarStorageable<T> Storageable<T>(T row) where T : class => new(this, row);

    public void Dispose() => db?.Dispose();

    internal EntityDescriptor Entity(Type type) => Schema.GetEntityDescriptor(type);

    internal string TableOf(Type type) => MappingTables.FirstOrDefault(m => m.EntityName == type.Name)?.DbTableName ?? Entity(type).Name.Name;

    /// <summary>x => x.Key == row.Key for every primary key column (the row's values go in as parameters).</summary>
    internal Expression<Func<T, bool>> ByKey<T>(T row)
    {
        var keys = Entity(typeof(T)).Columns.Where(c => c.IsPrimaryKey).ToList();
        if (keys.Count == 0) throw new InvalidOperationException("Need primary key or WhereColumn");
        var x = Expression.Parameter(typeof(T), "x");
        return Expression.Lambda<Func<T, bool>>(keys.Select(c => (Expression)Expression.Equal(
            Expression.MakeMemberAccess(x, c.MemberInfo), Expression.MakeMemberAccess(Expression.Constant(row), c.MemberInfo))).Aggregate(Expression.AndAlso), x);
    }

    static MappingSchema NewSchema()
    {
        var ms = new MappingSchema();
        ms.AddMetadataReader(new SugarReader());
        return ms;
    }
}

/// <summary>Reads SugarTable/SugarColumn as linq2db mapping; get-only properties and IsIgnore are not columns.</summary>
sealed class SugarReader : IMetadataReader
{
    public MappingAttribute[] GetAttributes(Type type) =>
        type.GetCustomAttribute<SugarTable>() is { } t ? [new TableAttribute(t.TableName) { IsColumnAttributeRequired = false }] : [];

    public MappingAttribute[] GetAttributes(Type type, MemberInfo member)
    {
        var a = member.GetCustomAttribute<SugarColumn>();
        if (a?.IsIgnore == true || member is PropertyInfo { CanWrite: false }) return [new NotColumnAttribute()];
        if (a == null) return [];
        var col = new ColumnAttribute { IsPrimaryKey = a.IsPrimaryKey, IsIdentity = a.IsIdentity };
        if (a.ColumnName != null) col.Name = a.ColumnName;
        if (a.ColumnDataType != null) col.DbType = a.ColumnDataType;
        if (a.Length > 0) col.Length = a.Length;
        if (a.IsNullable || a.IsPrimaryKey) col.CanBeNull = !a.IsPrimaryKey;
        return [col];
    }

    public MemberInfo[] GetDynamicColumns(Type type) => [];
    public string GetObjectID() => nameof(SugarReader);
}

/// <summary>Table name and Where conditions shared by the builders; nothing runs before ExecuteCommand/ToList/....</summary>
public abstract class SugarBuilder<T, TSelf>(SqlSugarClient client) where T : class where TSelf : SugarBuilder<T, TSelf>
{
    protected readonly SqlSugarClient Client = client;
    protected string? Table;
    protected readonly List<Expression<Func<T, bool>>> Wheres = [];

    public TSelf AS(string? tableName)
    {
        Table = tableName ?? Table;
        return (TSelf)this;
    }

    public TSelf Where(Expression<Func<T, bool>> where)
    {
        Wheres.Add(where);
        return (TSelf)this;
    }

    protected IQueryable<T> Rows() => Wheres.Aggregate((IQueryable<T>)Client.Db.GetTable<T>().TableName(Table ?? Client.TableOf(typeof(T))), Queryable.Where);
}

public class SugarQueryable<T>(SqlSugarClient client) : SugarBuilder<T, SugarQueryable<T>>(client) where T : class
{
    readonly List<(LambdaExpression Key, bool Desc)> orders = [];

    /// <summary>"Column [ASC|DESC]"; a name that is no property (ROWID) is read as a long column.</summary>
    public SugarQueryable<T> OrderBy(string orderBy)
    {
        var p = orderBy.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var x = Expression.Parameter(typeof(T), "x");
        Expression key = typeof(T).GetProperty(p[0]) is { } prop ? Expression.Property(x, prop)
            : Expression.Call(typeof(Sql), nameof(Sql.Property), [typeof(long)], x, Expression.Constant(p[0]));
        orders.Add((Expression.Lambda(key, x), p.Length > 1 && p[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)));
        return this;
    }

    public SugarQueryable<T> OrderBy(Expression<Func<T, object>> key, OrderByType type = OrderByType.Asc)
    {
        orders.Add((key, type == OrderByType.Desc));
        return this;
    }

    IQueryable<T> Sorted() => orders.Select((o, i) => (o, i)).Aggregate(Rows(), (q, s) => q.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable),
        (s.i == 0 ? "OrderBy" : "ThenBy") + (s.o.Desc ? "Descending" : ""), [typeof(T), s.o.Key.Body.Type], q.Expression, Expression.Quote(s.o.Key))));

    public List<T> ToList() => Sorted().ToList();
    /// <summary>1-based page; 0 counts as the first page.</summary>
    public List<T> ToPageList(int pageIndex, int pageSize) => Sorted().Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToList();
    public T? First() => Sorted().FirstOrDefault();
    /// <summary>Null for no row; throws for two or more.</summary>
    public T? Single(Expression<Func<T, bool>> where) => Rows().SingleOrDefault(where);
    public bool Any() => Rows().Any();
    public int Count() => Rows().Count();
}

public class SugarInsertable<T>(SqlSugarClient client, T[] rows, string? table) where T : class
{
    public int ExecuteCommand() => rows.Sum(r => client.Db.Insert(r, tableName: table ?? client.TableOf(typeof(T))));
}

public class SugarUpdateable<T>(SqlSugarClient client, T? row) : SugarBuilder<T, SugarUpdateable<T>>(client) where T : class
{
    Expression<Func<T, T>>? set;

    public SugarUpdateable<T> SetColumns(Expression<Func<T, T>> columns)
    {
        set = columns;
        return this;
    }

    /// <summary>Only the SetColumns columns, or every non-key column of the row (found by its primary key when no Where is given).</summary>
    public int ExecuteCommand()
    {
        if (set == null && row != null)
        {
            if (Wheres.Count == 0) Where(Client.ByKey(row));
            var x = Expression.Parameter(typeof(T), "x");
            set = Expression.Lambda<Func<T, T>>(Expression.MemberInit(Expression.New(typeof(T)), Client.Entity(typeof(T)).Columns
                .Where(c => !c.IsPrimaryKey && !c.IsIdentity).Select(c => Expression.Bind(c.MemberInfo, Expression.MakeMemberAccess(Expression.Constant(row), c.MemberInfo)))), x);
        }
        return Rows().Update(set!);
    }
}

public class SugarDeleteable<T>(SqlSugarClient client) : SugarBuilder<T, SugarDeleteable<T>>(client) where T : class
{
    public int ExecuteCommand() => Rows().Delete();
}

/// <summary>Saveable: a row whose primary key is already stored is not inserted.</summary>
public class SugarStorageable<T>(SqlSugarClient client, T row) where T : class
{
    string? table;

    public SugarStorageable<T> As(string tableName)
    {
        table = tableName;
        return this;
    }

    public StorageableResult<T> ToStorage()
    {
        var t = table ?? client.TableOf(typeof(T));
        var stored = client.Db.GetTable<T>().TableName(t).Any(client.ByKey(row));
        return new StorageableResult<T>(new SugarInsertable<T>(client, stored ? [] : [row], t));
    }
}

public class StorageableResult<T>(SugarInsertable<T> insertable) where T : class
{
    public SugarInsertable<T> AsInsertable { get; } = insertable;
}

/// <summary>Creates a table from its entity, or adds the entity's missing columns to an existing one.</summary>
public class CodeFirst(SqlSugarClient client)
{
    int stringLength = 255;

    public CodeFirst SetStringDefaultLength(int length)
    {
        stringLength = length;
        return this;
    }

    public void InitTables(params Type[] types)
    {
        using var dc = new DataConnection(client.Options);
        foreach (var type in types)
        {
            var t = client.TableOf(type);
            var cols = client.Entity(type).Columns;
            var have = dc.Query<string>("SELECT name FROM pragma_table_info(@t)", new DataParameter("t", t)).ToHashSet(StringComparer.OrdinalIgnoreCase);
            if (have.Count == 0)
            {
                var keys = cols.Where(c => c.IsPrimaryKey && !c.IsIdentity).Select(c => $"[{c.ColumnName}]").ToList();
                dc.Execute($"CREATE TABLE IF NOT EXISTS [{t}] ({string.Join(", ", cols.Select(c => Column(c, false)).Concat(keys.Count > 0 ? [$"PRIMARY KEY ({string.Join(", ", keys)})"] : []))})");
            }
            else
                foreach (var c in cols.Where(c => !have.Contains(c.ColumnName)))
                    dc.Execute($"ALTER TABLE [{t}] ADD COLUMN {Column(c, true)}");
        }
    }

    string Column(ColumnDescriptor c, bool added)
    {
        if (c.IsIdentity) return $"[{c.ColumnName}] INTEGER PRIMARY KEY AUTOINCREMENT";
        var code = Type.GetTypeCode(Nullable.GetUnderlyingType(c.MemberType) ?? c.MemberType);
        var type = c.DbType ?? code switch
        {
            TypeCode.String => $"NVARCHAR({(c.Length > 0 ? c.Length : stringLength)})",
            TypeCode.Single or TypeCode.Double or TypeCode.Decimal => "REAL",
            >= TypeCode.Boolean and <= TypeCode.UInt64 => "INTEGER",
            TypeCode.DateTime => "DATETIME",
            _ => "BLOB"
        };
        return $"[{c.ColumnName}] {type}" + (c.CanBeNull ? "" : " NOT NULL") + (added && !c.CanBeNull ? (code == TypeCode.String ? " DEFAULT ''" : " DEFAULT 0") : "");
    }
}
