// Stand-in for SQLiteNetExtensions(.Async): foreign-key and one-to-many attributes, and the calls that read and write children through sqlite-net.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Only one-to-many lists are handled: reads fill each list with one query per relation,
    /// recursing only where CascadeRead is set, and UpdateWithChildren stamps the parent's key on
    /// every child and writes it, whereas the real library also maps many-to-one, one-to-one,
    /// many-to-many and text-blob relations.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// Marks the column holding the primary key of a row of <see cref="ForeignType"/>; sqlite-net indexes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    /// <summary>
    /// Marks a List of child rows whose foreign key names this row's type; sqlite-net ignores the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }
}

namespace SQLiteNetExtensions.Extensions
{
    public static class WriteOperations
    {
        /// <summary>
        /// Updates the row, then gives each child in its one-to-many lists this row's key and inserts or replaces it.
        /// </summary>
        public static void UpdateWithChildren(this SQLiteConnection connection, object element)
        {
            // The library's UpdateWithChildren only updates rows and refreshes the children's
            // foreign keys, leaving children that are not stored yet unsaved; here a new child is
            // inserted too, and CascadeOperations is never consulted on write.
            connection.Update(element);
            var primaryKey = connection.GetMapping(element.GetType()).PK.GetValue(element);
            foreach (var relation in Relations.OneToMany(element.GetType()))
            {
                if (!(relation.Property.GetValue(element) is IEnumerable children))
                {
                    continue;
                }

                var childMapping = connection.GetMapping(relation.ChildType);
                foreach (var child in children)
                {
                    relation.ForeignKey.SetValue(child, Convert.ChangeType(primaryKey, relation.ForeignKey.PropertyType));
                    var childKey = childMapping.PK;
                    if (childKey != null && childKey.IsAutoInc && Equals(childKey.GetValue(child), Activator.CreateInstance(childKey.ColumnType)))
                    {
                        connection.Insert(child);
                    }
                    else
                    {
                        connection.InsertOrReplace(child);
                    }
                }
            }
        }
    }

    internal sealed class Relation
    {
        public PropertyInfo Property { get; set; }

        public Type ChildType { get; set; }

        public PropertyInfo ForeignKey { get; set; }

        public CascadeOperation Cascade { get; set; }
    }

    internal static class Relations
    {
        public static IEnumerable<Relation> OneToMany(Type parentType)
        {
            foreach (var property in parentType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = property.GetCustomAttribute<OneToManyAttribute>(true);
                if (attribute == null)
                {
                    continue;
                }

                var childType = property.PropertyType.GetGenericArguments().Single();
                // A key naming the parent's own type wins over one naming a base type of it.
                var keys = childType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType.IsAssignableFrom(parentType) == true);
                var foreignKey = keys.OrderBy(p => p.GetCustomAttribute<ForeignKeyAttribute>(true).ForeignType == parentType ? 0 : 1).FirstOrDefault()
                    ?? throw new InvalidOperationException($"{childType.Name} has no [ForeignKey(typeof({parentType.Name}))] property.");
                yield return new Relation { Property = property, ChildType = childType, ForeignKey = foreignKey, Cascade = attribute.CascadeOperations };
            }
        }

        public static void LoadChildren(SQLiteConnection connection, object element, bool recursive)
        {
            if (element == null)
            {
                return;
            }

            var primaryKey = connection.GetMapping(element.GetType()).PK.GetValue(element);
            foreach (var relation in OneToMany(element.GetType()))
            {
                var childMapping = connection.GetMapping(relation.ChildType);
                var column = childMapping.FindColumnWithPropertyName(relation.ForeignKey.Name);
                var rows = connection.Query(childMapping, $"select * from \"{childMapping.TableName}\" where \"{column.Name}\" = ?", primaryKey);
                var list = (IList)Activator.CreateInstance(relation.Property.PropertyType);
                foreach (var row in rows)
                {
                    if (recursive && relation.Cascade.HasFlag(CascadeOperation.CascadeRead))
                    {
                        LoadChildren(connection, row, true);
                    }

                    list.Add(row);
                }

                relation.Property.SetValue(element, list);
            }
        }
    }
}

namespace SQLiteNetExtensionsAsync.Extensions
{
    using SQLiteNetExtensions.Extensions;

    public static class ReadOperations
    {
        public static Task<T> FindWithChildrenAsync<T>(this SQLiteAsyncConnection connection, object pk, bool recursive = false,
            CancellationToken cancellationToken = default)
            where T : new()
        {
            return RunAsync(connection, sync =>
            {
                var element = (T)sync.Find(pk, sync.GetMapping(typeof(T)));
                Relations.LoadChildren(sync, element, recursive);
                return element;
            }, cancellationToken);
        }

        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection connection, Expression<Func<T, bool>> filter = null,
            bool recursive = false, CancellationToken cancellationToken = default)
            where T : new()
        {
            return RunAsync(connection, sync =>
            {
                var query = sync.Table<T>();
                var elements = (filter == null ? query : query.Where(filter)).ToList();
                foreach (var element in elements)
                {
                    Relations.LoadChildren(sync, element, recursive);
                }

                return elements;
            }, cancellationToken);
        }

        private static Task<TResult> RunAsync<TResult>(SQLiteAsyncConnection connection, Func<SQLiteConnection, TResult> read,
            CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                var sync = connection.GetConnection();
                using (sync.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    return read(sync);
                }
            }, cancellationToken);
        }
    }
}
