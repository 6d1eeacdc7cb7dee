// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data, which no package registry serves.
// It holds only the members that eltavex.Common.Data.DataManager calls and hands each one on to
// ADO.NET: the provider is looked up in DbProviderFactories by the connection string's providerName
// (the program registers System.Data.SqlClient at its start).
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class DatabaseProviderFactory
    {
        public Database Create(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
                throw new InvalidOperationException("The connection string '" + name + "' is not in the configuration.");
            return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
        }
    }

    public static class DatabaseFactory
    {
        private static DatabaseProviderFactory providerFactory;

        public static void SetDatabaseProviderFactory(DatabaseProviderFactory factory, bool throwIfSet = true)
        {
            if (providerFactory != null && throwIfSet)
                throw new InvalidOperationException("The database provider factory is already set.");
            providerFactory = factory;
        }

        public static Database CreateDatabase(string name)
        {
            if (providerFactory == null)
                throw new InvalidOperationException("The database provider factory is not set.");
            return providerFactory.Create(name);
        }
    }

    public class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory factory;

        public Database(string connectionString, DbProviderFactory factory)
        {
            this.connectionString = connectionString;
            this.factory = factory;
        }

        /// <summary>
        /// A null or empty query or procedure name is passed on unchecked here, unlike Enterprise
        /// Library, whose GetSqlStringCommand and GetStoredProcCommand throw ArgumentException for
        /// it.
        /// </summary>
        public DbCommand GetSqlStringCommand(string query)
        {
            return CreateCommand(query, CommandType.Text);
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            return CreateCommand(storedProcedureName, CommandType.StoredProcedure);
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (DbConnection connection = Open(command))
            using (DbDataAdapter adapter = factory.CreateDataAdapter())
            {
                adapter.SelectCommand = command;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            Open(command);
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (Open(command))
                return command.ExecuteNonQuery();
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (Open(command))
                return command.ExecuteScalar();
        }

        private DbCommand CreateCommand(string text, CommandType type)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandText = text;
            command.CommandType = type;
            return command;
        }

        private DbConnection Open(DbCommand command)
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            command.Connection = connection;
            return connection;
        }
    }
}
