using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;

namespace XamarinFramework.Extensions
{
    public static class DatabaseExtensions
    {
        /// <summary>
        /// 连接数据库
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <returns></returns>
        public static SQLiteAsyncConnection Open(string connectionString)
        {
            // The argument is a file name inside the personal folder, not a full connection
            // string.
            return new SQLiteAsyncConnection(FileExtensions.GetFileFromPersonal(connectionString));
        }

        /// <summary>
        /// 保存实体
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="connection">连接</param>
        /// <param name="entity">保存的实体</param>
        /// <param name="predicate">判断是否存在的表达式</param>
        public static void Save<T>(this SQLiteAsyncConnection connection, T entity, Expression<Func<T, bool>> predicate) where T : new()
        {
            // The predicate only decides between insert and update. The update itself matches the
            // row by the entity's primary key, so the predicate and the key must pick out the same
            // row. The write is waited for, so a failure reaches the caller and a later read sees
            // the row.
            var model = connection.Table<T>().Where(predicate).FirstOrDefaultAsync().Result;
            if (model == null)
            {
                connection.InsertAsync(entity).Wait();
            }
            else
            {
                connection.UpdateAsync(entity).Wait();
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connection"></param>
        /// <param name="entity"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static T Get<T>(this SQLiteAsyncConnection connection, T entity, Expression<Func<T, bool>> predicate) where T : new()
        {
            // Returns default(T), which is null for reference types, when no row matches.
            return connection.Table<T>().Where(predicate).FirstOrDefaultAsync().Result;
        }

        /// <summary>
        /// 查询方法
        /// </summary>
        /// <typeparam name="T">查询类型</typeparam>
        /// <param name="connection">连接</param>
        /// <param name="predicate">查询条件</param>
        /// <returns></returns>
        public static List<T> List<T>(this SQLiteAsyncConnection connection, Expression<Func<T, bool>> predicate) where T : new()
        {
            // An empty table or no match gives an empty list, not null.
            return connection.Table<T>().Where(predicate).ToListAsync().Result;
        }

        /// <summary>
        /// 查询方法
        /// </summary>
        /// <typeparam name="T">查询类型</typeparam>
        /// <param name="connection">连接</param>
        /// <returns></returns>
        public static List<T> List<T>(this SQLiteAsyncConnection connection) where T : new()
        {
            // Loads every row of the table into memory.
            return connection.Table<T>().ToListAsync().Result;
        }
    }

}
