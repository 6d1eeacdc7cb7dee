/*
 * Runs SQL Server commands through ADO.NET SqlClient against one connection string, which is given
 * directly or picked from a TenantData record by DatabaseType. Callers build parameters with
 * GetParameter or GetParameterOut and pass them as a list to an execute method. ExecuteNonQuery,
 * ExecuteScalar, GetDataReader and GetDataSet each get a freshly opened connection from
 * GetConnection, build a command with GetCommand, attach the parameters and run it. GetDataSets
 * opens its own connection for a data adapter. The only state is ConnectionString, which must be
 * set before any of these calls.
 */
using eltaVex.Common.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace eltavex.Common.Data
{
    public class DBHelper
    {
        /// <summary>
        /// Chooses which of the tenant's connection strings the TenantData constructor copies into
        /// ConnectionString; several values share a string.
        /// </summary>
        public enum DatabaseType
        {
            extend,
            eserviceplus,
            eservicetech,
            escheduler,
            eservicejob,
            eform,
            einspection,
            einspectionplus,
            xappsaudit,
            xi,
            e360,
            ewarehouse,
            ERPDB,
            Local,
            eltaVexSQL,
            Tenant
        };

        /// <summary>
        /// Read by GetConnection and GetDataSets on every call; the parameterless constructor
        /// leaves it null, so it must be assigned before any query runs.
        /// </summary>
        public string ConnectionString { get; set; }
        public DBHelper()
        {
        }

        public DBHelper(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Resolves ConnectionString through an if/else chain on type: DatabaseType.xi gives
        /// tenant.XIConnString, extend and ERPDB both give tenant.ERPConnString, and eserviceplus
        /// and Local both give tenant.eServicePlusConnString.
        /// </summary>
        public DBHelper(TenantData tenant, DatabaseType type, string suffix = "")
        {
            if (type == DatabaseType.extend || type == DatabaseType.ERPDB)
            {
                ConnectionString = tenant.ERPConnString;
                var _dbPropertyExtend = new DBProperty(tenant.ExtendDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.eserviceplus || type == DatabaseType.Local)
            {
                ConnectionString = tenant.eServicePlusConnString;
                var _dbPropertyEServicepLus = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.escheduler)
            {
                ConnectionString = tenant.eSchedulerConnString;
                var _dbPropertyEScheduler = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.eservicetech)
            {
                ConnectionString = tenant.eServiceTechConnString;
                var _dbPropertyLocal = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.eservicejob)
            {
                ConnectionString = tenant.eServiceJobConnString;
                var _dbProperty = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.eform)
            {
                ConnectionString = tenant.eFormsConnString;
                var _dbPropertyEform = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.einspection)
            {
                ConnectionString = tenant.eInspectionConnString;
                var _dbPropertyEInspection = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.einspectionplus)
            {
                ConnectionString = tenant.eInspectionPlusConnString;
                var _dbPropertyEInspectionPlus = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.xappsaudit)
            {
                ConnectionString = tenant.XappsAuditConnString;
                var _dbPropertyXappsAudit = new DBProperty(tenant.LocalDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.xi)
            {
                ConnectionString = tenant.XIConnString;
                var _dbPropertyLocal = new DBProperty(tenant.IDMDbOwner, tenant.ExtendDbProvider, suffix);

            }
            else if (type == DatabaseType.e360)
            {
                ConnectionString = tenant.e360;
                var _dbPropertyE360 = new DBProperty(tenant.LocalDbOwner, tenant.LocalDbProvider, suffix);

            }
            else if (type == DatabaseType.ewarehouse)
            {
                ConnectionString = tenant.eWarehouseConnString;
                var _dbPropertyEWarehouse = new DBProperty(tenant.LocalDbOwner, tenant.LocalDbProvider, suffix);

            }
            else
            {
                // Catch-all branch: eltaVexSQL and Tenant have no test of their own and land here
                // with tenant.eServiceJobConnString.
                ConnectionString = tenant.eServiceJobConnString;
                var _dbPropertyLocal = new DBProperty(tenant.LocalDbOwner, tenant.LocalDbProvider, suffix);
            }
        }

        /// <summary>
        /// Each call creates and opens a new connection, so nothing is shared between calls; the
        /// caller owns the result and must dispose it.
        /// </summary>
        private SqlConnection GetConnection()
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            if (conn.State != ConnectionState.Open)
                conn.Open();
            return conn;
        }

        public DbCommand GetCommand(DbConnection connection, string commandText, CommandType commandType)
        {
            // The cast uses as, so a connection that is not a SqlConnection leaves the command
            // with no connection, and executing it throws.
            SqlCommand command = new SqlCommand(commandText, (connection as System.Data.SqlClient.SqlConnection));
            command.CommandType = commandType;

            return command;
        }

        public SqlParameter GetParameter(string parameter, object value)
        {
            // A null value becomes DBNull.Value so the parameter is sent as SQL NULL; SqlClient
            // infers the SqlDbType from the value's runtime type.
            SqlParameter par = new SqlParameter(parameter, value ?? DBNull.Value);
            par.Direction = ParameterDirection.Input;
            return par;
        }

        /// <summary>
        /// Unlike GetParameter, the SQL type is given explicitly and the direction defaults to
        /// InputOutput, so the procedure can write a value back that the caller reads from Value
        /// after execution.
        /// </summary>
        public SqlParameter GetParameterOut(string parameter, SqlDbType type, object value = null, ParameterDirection parameterDirection = ParameterDirection.InputOutput)
        {
            SqlParameter par = new SqlParameter(parameter, type);
            // Size -1 makes these string types unbounded (MAX), so a returned string is not cut
            // short; NVarChar gets Size -1, while Int keeps its default size.
            if (type == SqlDbType.NVarChar || type == SqlDbType.VarChar || type == SqlDbType.NText || type == SqlDbType.Text)
                par.Size = -1;
            par.Direction = parameterDirection;
            if (value != null)
                par.Value = value;
            else
                par.Value = DBNull.Value;
            return par;
        }

        public int ExecuteNonQuery(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            int returnvalue = -1;
            try
            {
                using (DbConnection connection = GetConnection())
                {
                    DbCommand cmd = GetCommand(connection, procedureName, commandType);
                    if (parameters != null && parameters.Count > 0)
                    {
                        cmd.Parameters.AddRange(parameters.ToArray());
                    }
                    // Returns the count of rows affected; SqlClient reports -1 when the command is
                    // not an INSERT, UPDATE or DELETE, or when row counts are switched off.
                    returnvalue = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return returnvalue;
        }

        public Object ExecuteScalar(string procedureName, List<DbParameter> parameters)
        {
            Object returnvalue = null;
            try
            {
                using (DbConnection connection = GetConnection())
                {
                    DbCommand cmd = GetCommand(connection, procedureName, CommandType.StoredProcedure);
                    if (parameters != null && parameters.Count > 0)
                    {
                        cmd.Parameters.AddRange(parameters.ToArray());
                    }
                    // The command type here is fixed to StoredProcedure; the result is the first
                    // column of the first row, null when no row comes back and DBNull.Value when
                    // that cell is NULL.
                    returnvalue = cmd.ExecuteScalar();
                }
            }
            catch (Exception)
            {

                throw;
            }

            return returnvalue;
        }

        /// <summary>
        /// The caller must dispose the returned reader: CommandBehavior.CloseConnection ties the
        /// connection to it, so closing the reader closes the connection. timeout is in seconds and
        /// is set on this command only.
        /// </summary>
        public DbDataReader GetDataReader(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure, int timeout = 30)
        {
            DbDataReader dataReader;
            DbConnection connection = null;
            try
            {
                connection = GetConnection();
                DbCommand cmd = GetCommand(connection, procedureName, commandType);
                cmd.CommandTimeout = timeout;
                if (parameters != null && parameters.Count > 0)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }
                dataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);

            }
            catch (Exception)
            {
                // No reader owns the connection yet, so it is closed here.
                connection?.Dispose();
                throw;
            }

            return dataReader;
        }

        /// <summary>
        /// Loads only the first result set, into a table named Table1; any further result sets are
        /// not read.
        /// </summary>
        public DataSet GetDataSet(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            DbDataReader dataReader;
            DataSet ds = new DataSet();
            try
            {
                using DbConnection connection = GetConnection();
                DbCommand cmd = GetCommand(connection, procedureName, commandType);

                if (parameters != null && parameters.Count > 0)
                {
                    cmd.Parameters.AddRange(parameters.ToArray());
                }

                // Load reads the reader to the end before the using declaration disposes the
                // connection as the try block exits.
                dataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                ds.Tables.Add("Table1");
                ds.Tables[0].Load(dataReader);
            }
            catch (Exception)
            {
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Fills one DataTable per result set through SqlDataAdapter, named Table, Table1, Table2
        /// and so on, so a procedure that returns several result sets keeps them all.
        /// </summary>
        public DataSet GetDataSets(string procedureName, List<DbParameter> parameters, CommandType commandType = CommandType.StoredProcedure)
        {
            DataSet ds = new DataSet();
            using (SqlConnection con = new SqlConnection(ConnectionString))
            {
                try
                {

                    SqlCommand cmd = new SqlCommand(procedureName, con);
                    cmd.CommandType = commandType;

                    if (parameters != null && parameters.Count > 0)
                    {
                        cmd.Parameters.AddRange(parameters.ToArray());

                    }

                    SqlDataAdapter da = new SqlDataAdapter();
                    da.SelectCommand = cmd;
                    // The connection is opened explicitly, so Fill leaves it open; the finally
                    // block closes it even when Fill throws.
                    con.Open();
                    da.Fill(ds);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    con.Close();
                }
            }

            return ds;
        }
    }
}
