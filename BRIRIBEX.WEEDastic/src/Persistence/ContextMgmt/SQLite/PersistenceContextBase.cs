using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.IO;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using SQLite;

namespace BRIRIBEX.WEEDastic.Persistence.ContextMgmt.SQLite
{
    /// <summary>
    ///     Implements the basic functionality of a persistences context.
    /// </summary>
    public abstract class PersistenceContextBase : IPersistenceContext
    {
        /// <summary>
        /// Shared by every context in the process: once one constructor has run the existence
        /// check, later constructors skip schema creation and updates.
        /// </summary>
        internal static volatile bool HasDatastoreInitializationCheckBeenPerformed;
        private readonly IFileManager _fileManager;
        private readonly IComponentContext _componentContext;

        #region abstract
        /// <summary>
        ///     Creates a new SQLiteConnection.
        /// </summary>
        /// <returns>The new created SQLiteConnection.</returns>
        protected abstract SQLiteConnection CreateNewConnection();
        #endregion

        #region .ctors
        /// <summary>
        ///     Creates an instance of PersistenceContext.
        /// </summary>
        /// <param name="componentContext"></param>
        /// <param name="fileManager"></param>
        [TraceAspect]
        protected PersistenceContextBase(IComponentContext componentContext, IFileManager fileManager)
        {
            if (componentContext == null) throw new ArgumentNullException(nameof(componentContext), "Component context must not be NULL.");
            if (fileManager == null) throw new ArgumentNullException(nameof(fileManager), "File manager must not be NULL.");

            // Store arguments.
            _componentContext = componentContext;
            _fileManager = fileManager;

            // Perform datastore initialization, if this has not yet happened.
            // Also, do this only once during a session.
            if (!HasDatastoreInitializationCheckBeenPerformed)
            {
                // An existing database file gets missing columns and tables added; otherwise the
                // full schema is created. Both steps open their own connection before Connection
                // is assigned.
                if (HasDataStore())
                {
                    // Datastore exists.
                    PerformNecessarySchemaUpdates();
                }
                else
                {
                    // Datastore does not yet exist. Create new datastore.
                    InitializeDataStore();
                }

                // Set flag to avoid further calls.
                HasDatastoreInitializationCheckBeenPerformed = true;
            }

            // Create database connection.
            try
            {
                // If this throws, the exception is traced and rethrown, so no context is handed
                // out without a connection.
                Connection = CreateNewConnection();
            }
            catch (Exception exc)
            {
                Trace.TraceInformation(exc.StackTrace);
                throw;
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        ///     Gets a value indicating, whether object has already been disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        ///     Disposes managed and unmanaged resources held by this context.
        /// </summary>
        [TraceAspect]
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Disposes resources used by this context.
        /// </summary>
        /// <param name="disposing">Indicates, whether object is currently disposing or garbage collector is triggering this.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (IsDisposed) return;

            // The connection is released only on the disposing path.
            if (disposing)
            {
                // Dispose database connection, if available.
                if (SQLiteConnection != null)
                    SQLiteConnection.Dispose();
            }

            IsDisposed = true;
        }
        #endregion

        #region helpers/utilities
        /// <summary>
        /// GetDatabasePath joins this name with the app documents path. Renaming it makes
        /// HasDataStore miss the existing file, and a new empty schema is created.
        /// </summary>
        public string DatabaseName => "mobiledb.db3";

        public object Connection
        {
            get { return SQLiteConnection; }
            // Any value that is not a SQLiteConnection throws InvalidCastException. Null is
            // accepted.
            set { SQLiteConnection = (SQLiteConnection) value; }
        }

        /// <summary>
        ///     Gets or sets the SQLite connection to the database.
        /// </summary>
        protected SQLiteConnection SQLiteConnection { get; set; }

        /// <summary>
        ///     Creates a repository for the given entity.
        /// </summary>
        /// <typeparam name="T">Type of entity to create repository for.</typeparam>
        /// <returns>A new instance of a IRepository for the given entity.</returns>
        [TraceAspect]
        public IRepository<T> CreateRepositoryFor<T>() where T : EntityBase, new()
        {
            if (IsDisposed) throw new InvalidOperationException("Context is already disposed.");

            // Supplies this context's connection as the constructor argument of type
            // SQLiteConnection for the resolved repository.
            var typedParameter = new TypedParameter(typeof(SQLiteConnection), Connection);

            return _componentContext.Resolve<IRepository<T>>(typedParameter);
        }

        /// <summary>
        ///     Checks if a datastore already exists.
        /// </summary>
        /// <returns>true, if given dataStore already exists in the file system, otherwise false will be returned.</returns>
        public virtual bool HasDataStore()
        {
            if (IsDisposed) throw new InvalidOperationException("Context is already disposed.");

            string databaseFilePath = GetDatabasePath();

            return _fileManager.CheckIfPathExists(databaseFilePath);
        }

        /// <summary>
        ///     Deletes an existing datastore.
        /// </summary>
        public void DeleteDataStore()
        {
            if (IsDisposed) throw new InvalidOperationException("Context is already disposed.");
            // Does nothing when no database file exists.
            if (!HasDataStore()) return;

            string databaseFilePath = GetDatabasePath();

            _fileManager.GetFile(databaseFilePath).Delete();
        }

        /// <summary>
        ///     Creates a datastore using SQLite 3.
        /// </summary>
        [TraceAspect]
        public virtual void InitializeDataStore()
        {
            if (IsDisposed) throw new InvalidOperationException("Context is already disposed.");
            // The constructor calls this only after HasDataStore returned false.
            if (HasDataStore()) throw new InvalidOperationException("Data store already exists. Please delete data store first.");

            try
            {
                // Failures are only traced. The constructor still sets the session flag, so
                // creation is not retried until the process restarts.
                CreateDatabaseSchema();
            }
            catch (Exception exc)
            {
                Trace.TraceError("failed to create database schema: " + exc.Message);
            }
        }

        protected virtual void CreateDatabaseSchema()
        {
            using (SQLiteConnection connection = CreateNewConnection())
            {
                connection.CreateTable<HiResImage>();
                connection.CreateTable<CapturedImage>();
                connection.CreateTable<Setting>();
                connection.CreateTable<PushNotificationsData>();
                connection.CreateTable<PushNotificationTopic>();
                connection.CreateTable<RecognitionResultsData>();
                connection.CreateTable<RecognitionRequestData>();
            }
        }

        /// <summary>
        ///     Saves changes to one or multiple entities.
        /// </summary>
        /// <param name="entities">The changed entities.</param>
        [TraceAspect]
        public void SaveChanges(IEnumerable<EntityBase> entities)
        {
            if (IsDisposed) throw new InvalidOperationException("Context is already disposed.");

            // UpdateAll matches rows by primary key and does not insert entities that have no row
            // yet.
            SQLiteConnection.UpdateAll(entities);
        }
        #endregion

        /// <summary>
        /// Example: documents path "/docs" gives "/docs/mobiledb.db3".
        /// </summary>
        protected string GetDatabasePath() => Path.Combine(_fileManager.GetPathToAppDocuments(), DatabaseName);

        public bool HasColumn(string tableName, string columnName)
        {
            try
            {
                // Uses its own short-lived connection. Any failure, including opening the
                // connection, reports false.
                using (SQLiteConnection connection = CreateNewConnection())
                {
                    return HasColumn(connection, tableName, columnName);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        ///     Checks, whether given table has a specified column.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <param name="tableName">Name of the table to check.</param>
        /// <param name="columnName">Name of the column to check.</param>
        /// <returns>true, if column does exist, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="tableName" /> or <paramref name="columnName" /> are NULL or EMPTY.</exception>
        public bool HasColumn(SQLiteConnection connection, string tableName, string columnName)
        {
            // These checks run outside the try, so blank names throw instead of returning false.
            if (string.IsNullOrWhiteSpace(tableName)) throw new ArgumentNullException(nameof(tableName), "Table name must neither be NULL, nor EMPTY or WHITESPACE.");
            if (string.IsNullOrWhiteSpace(columnName)) throw new ArgumentNullException(nameof(columnName), "Column name must neither be NULL, nor EMPTY or WHITESPACE.");

            try
            {
                // A missing table yields no rows and so false. The name comparison is
                // case-sensitive.
                return connection.GetTableInfo(tableName).Any(ti => ti.Name == columnName);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each column step handles its own failure, so one failing ALTER does not stop the later
        /// columns or the tables.
        /// </summary>
        private void PerformNecessarySchemaUpdates()
        {
            // Get database connection.
            using (SQLiteConnection connection = CreateNewConnection())
            {
                // The CLR type names Int32, String and Double are used as the declared SQLite
                // column types.
                AddColumnIfNotExists(connection, typeof(CapturedImage).Name, "GrowthStage", typeof(int).Name);
                AddColumnIfNotExists(connection, typeof(CapturedImage).Name, "SerializedProductRecommendationUrls", typeof(string).Name);
                AddColumnIfNotExists(connection, typeof(CapturedImage).Name, "PlantDescription", typeof(string).Name);
                AddColumnIfNotExists(connection, typeof(CapturedImage).Name, "Probability", typeof(double).Name);

                if (connection != null)
                {
                    // CreateTable leaves an existing table and its rows in place, so this only
                    // adds tables that are missing.
                    connection.CreateTable<PushNotificationsData>();
                    connection.CreateTable<PushNotificationTopic>();
                    connection.CreateTable<RecognitionResultsData>();
                    connection.CreateTable<RecognitionRequestData>();
                }
            }
        }

        /// <summary>
        /// Every failure, including the argument check, is traced as a warning and swallowed, so a
        /// column that cannot be added does not stop startup.
        /// </summary>
        private void AddColumnIfNotExists(SQLiteConnection connection, string tableName, string columnName, string columnTypeName, bool nullable = true)
        {
            try
            {
                // Check if column type name is set.
                if (string.IsNullOrWhiteSpace(columnTypeName)) throw new ArgumentNullException(nameof(columnTypeName), "Name of column type must neither be NULL, nor EMPTY or WHITESPACE.");

                // Check if column exists and return, if it does.
                if (HasColumn(connection, tableName, columnName)) return;

                // Create SQL command.
                string createAddColumnCommand = CreateAddColumnCommand(tableName, columnName, columnTypeName, nullable);

                connection.Execute(createAddColumnCommand);
            }
            catch (Exception e)
            {
                // Null names are logged as "<NULL>".
                Trace.TraceWarning("Could not add column '{0}' to table '{1}'. Reason: {2}", columnName ?? "<NULL>", tableName ?? "<NULL>", e);
            }
        }

        /// <summary>
        ///     Builds the SQL command to add a new column.
        /// </summary>
        internal virtual string CreateAddColumnCommand(string tableName, string columnName, string columnTypeName, bool nullable)
        {
            string nullableString = nullable ? "NULL" : "NOT NULL";
            // Keeps only letters and digits, e.g. "Int32" stays "Int32" and "VARCHAR(20)" becomes
            // "VARCHAR20".
            string safeTypeName = new string((columnTypeName ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());

            return $"ALTER TABLE {QuoteIdentifier(tableName)} ADD COLUMN {QuoteIdentifier(columnName)} {safeTypeName} {nullableString};";
        }

        /// <summary>
        /// Wraps the name in double quotes and doubles any embedded quote, e.g. my"col becomes
        /// "my""col".
        /// </summary>
        private static string QuoteIdentifier(string identifier) => "\"" + (identifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
    }
}
