/*
 * Runs stored procedures or SQL text through the Enterprise Library data block against a database
 * named in application configuration. The static constructor registers the provider factory once
 * and the instance constructor records the configuration name. Each data method then creates a
 * Database for that name, builds a command, turns every dictionary entry into a typed input
 * parameter and executes it, returning a DataSet, reader, row count or scalar.
 * AddConditionsToQuery runs nothing; it builds a WHERE clause as text from a dictionary.
 * DataSource and command are reassigned by every call, so they hold only the most recent call's
 * objects.
 */
using eltaVex.Common.Entities;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace eltavex.Common.Data
{
    public class DataManager
    {
        /// <summary>
        /// Runs once, before DataManager is first used; with the true argument
        /// SetDatabaseProviderFactory throws if a factory was already set, and afterwards
        /// DatabaseFactory.CreateDatabase resolves names from configuration.
        /// </summary>
        static DataManager()
        {
            DatabaseFactory.SetDatabaseProviderFactory(new DatabaseProviderFactory(), true);
        }

        private string ExtendDB = string.Empty;
        private string LocalDB = string.Empty;
        private const string sqlclient = "system.data.sqlclient";
        private const string oledb = "system.data.oledb";
        private const string ibmdb2 = "ibm.data.db2";
        /// <summary>
        /// Set from the configuration entry named db, or null when there is none; the data methods
        /// connect through the LocalDB name instead of this field.
        /// </summary>
        private ConnectionStringSettings ConnectionString = null;
        private Database DataSource = null;
        private DbCommand command = null;
        private DataSet resultdataset = null;
        private object resultobject = string.Empty;
        /// <summary>
        /// When true, SetData, SetDataByScalar and SaveData send databaseobject as SQL text, and
        /// AddConditionsToQuery wraps both sides of each comparison in LOWER(LTRIM(RTRIM())). It
        /// starts false, so those methods default to stored procedures.
        /// </summary>
        private bool bDbObjectTypeQuery = false;

        /// <summary>
        /// db must name a connection string entry in configuration; CreateDatabase looks up the
        /// same name on every call.
        /// </summary>
        public DataManager(string db)
        {
            ConnectionString = ConfigurationManager.ConnectionStrings[db];
            LocalDB = db;
        }

        #region Methods

        /// <summary>
        /// Method used for fetching data
        /// </summary>
        public DataSet GetData(string databaseobject, Dictionary<string, object> parameters, bool isdbobjecttypequery = false)
        {
            try
            {
                // A new Database is created per call; isdbobjecttypequery picks SQL text or a
                // stored procedure for this call only, apart from bDbObjectTypeQuery.
                DataSource = DatabaseFactory.CreateDatabase(LocalDB);
                if (isdbobjecttypequery)
                    command = DataSource.GetSqlStringCommand(databaseobject);
                else
                    command = DataSource.GetStoredProcCommand(databaseobject);

                if (parameters != null)
                {
                    foreach (var cell in parameters)
                    {
                        // A null value is sent as a String parameter holding null; int and long go
                        // as Int64 (an int 5 becomes Int64 5); decimal, Guid and bool keep their
                        // types; a DateTime is sent as its ToString() text under DbType.DateTime;
                        // a string goes as String. A value of any other type, such as double, adds
                        // no parameter at all.
                        if (cell.Value == null)
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);
                        else if (cell.Value.GetType() == typeof(int) || cell.Value.GetType() == typeof(long))
                            DataSource.AddInParameter(command, cell.Key, DbType.Int64, cell.Value);
                        else if (cell.Value.GetType() == typeof(decimal))
                            DataSource.AddInParameter(command, cell.Key, DbType.Decimal, cell.Value);
                        else if (cell.Value.GetType() == typeof(Guid))
                            DataSource.AddInParameter(command, cell.Key, DbType.Guid, cell.Value);
                        else if ((cell.Value.GetType() == typeof(bool) || cell.Value.GetType() == typeof(bool?)))
                            DataSource.AddInParameter(command, cell.Key, DbType.Boolean, cell.Value);
                        else if (cell.Value.GetType() == typeof(DateTime))
                            DataSource.AddInParameter(command, cell.Key, DbType.DateTime, cell.Value.ToString());
                        else if (cell.Value.GetType() == typeof(string))
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);

                    }
                }
                // ExecuteDataSet returns every result set of the command as its own table.
                resultdataset = DataSource.ExecuteDataSet(command);
            }
            catch (Exception)
            {
                throw;
            }

            return resultdataset;
        }

        /// <summary>
        /// Get data as idatareader
        /// </summary>
        public IDataReader GetDataByReader(string databaseobject, Dictionary<string, object> parameters)
        {
            IDataReader resultdatareader = null;

            try
            {
                DataSource = DatabaseFactory.CreateDatabase(LocalDB);
                // Unlike GetData, this method has only the stored procedure form.
                command = DataSource.GetStoredProcCommand(databaseobject);

                if (parameters != null)
                {
                    foreach (var cell in parameters)
                    {
                        // Same type mapping as in GetData.
                        if (cell.Value == null)
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);
                        else if (cell.Value.GetType() == typeof(int) || cell.Value.GetType() == typeof(long))
                            DataSource.AddInParameter(command, cell.Key, DbType.Int64, cell.Value);
                        else if (cell.Value.GetType() == typeof(decimal))
                            DataSource.AddInParameter(command, cell.Key, DbType.Decimal, cell.Value);
                        else if (cell.Value.GetType() == typeof(Guid))
                            DataSource.AddInParameter(command, cell.Key, DbType.Guid, cell.Value);
                        else if ((cell.Value.GetType() == typeof(bool) || cell.Value.GetType() == typeof(bool?)))
                            DataSource.AddInParameter(command, cell.Key, DbType.Boolean, cell.Value);
                        else if (cell.Value.GetType() == typeof(DateTime))
                            DataSource.AddInParameter(command, cell.Key, DbType.DateTime, cell.Value.ToString());
                        else if (cell.Value.GetType() == typeof(string))
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);

                    }
                }


                // The returned reader keeps its connection open; the caller must dispose it to
                // release the connection.
                resultdatareader = DataSource.ExecuteReader(command);

            }
            catch (Exception)
            {
                throw;
            }
            return resultdatareader;
        }

        /// <summary>
        /// Returns query with a WHERE clause built from parameterlist, or query unchanged when the
        /// list is null or empty after the removals. With defaults, SELECT * FROM T and {Name:
        /// O'Neil, City: X} gives SELECT * FROM T WHERE Name='O''Neil' AND City='X'; with
        /// islikequery the conditions become Name LIKE '%O''Neil%' AND City LIKE '%X%', and
        /// isorquery joins them with OR.
        /// </summary>
        public string AddConditionsToQuery(string query, Dictionary<string, object> parameterlist, bool islikequery = false, bool isorquery = false)
        {
            string resultconcatenatedquery = string.Empty;
            try
            {
                //Remove unwanted keys from Parameters
                if (parameterlist != null && parameterlist.ContainsKey("CompanyName"))
                    parameterlist.Remove("CompanyName");
                // As with CompanyName above, these removals change the caller's own dictionary, so
                // StartRow, EndRow and IsCountZero are gone from it after the call.
                if (parameterlist != null && parameterlist.ContainsKey("StartRow"))
                    parameterlist.Remove("StartRow");
                if (parameterlist != null && parameterlist.ContainsKey("EndRow"))
                    parameterlist.Remove("EndRow");
                if (parameterlist != null && parameterlist.ContainsKey("IsCountZero"))
                    parameterlist.Remove("IsCountZero");

                resultconcatenatedquery = resultconcatenatedquery + query;
                if (parameterlist != null && parameterlist.Count > 0)
                {
                    resultconcatenatedquery = resultconcatenatedquery + " WHERE ";
                    for (int i = 0; i < parameterlist.Count; i++)
                    {
                        // ElementAt walks the dictionary from its start on each pass, so the
                        // conditions follow the dictionary's enumeration order.
                        KeyValuePair<string, object> item = parameterlist.ElementAt(i);
                        // Single quotes are doubled so the value stays inside its SQL string
                        // literal; a null value makes ToString throw, and the exception reaches
                        // the caller. Keys are inserted as written, as column expressions.
                        string value = item.Value.ToString().Replace("'", "''");
                        if (!islikequery)
                        {
                            if (bDbObjectTypeQuery)
                            {
                                // Comparing trimmed, lowercased forms makes a column holding ' Abc
                                // ' match the value abc.
                                resultconcatenatedquery = resultconcatenatedquery + "LOWER(LTRIM(RTRIM(" + item.Key + ")))=LOWER(LTRIM(RTRIM('" + value + "')))";
                            }
                            else
                            {
                                resultconcatenatedquery = resultconcatenatedquery + item.Key + "='" + value + "'";
                            }
                        }
                        else
                        {
                            if (bDbObjectTypeQuery)
                            {
                                resultconcatenatedquery = resultconcatenatedquery + "LOWER(LTRIM(RTRIM(" + item.Key + "))) LIKE LOWER(LTRIM(RTRIM('%" + value + "%')))";
                            }
                            else
                            {
                                resultconcatenatedquery = resultconcatenatedquery + item.Key + " LIKE '%" + value + "%'";
                            }
                        }

                        // The separator goes only between conditions, so three entries yield two
                        // ANDs (or ORs) and no trailing operator.
                        if (i < parameterlist.Count - 1)
                        {
                            if (isorquery)
                            {
                                resultconcatenatedquery = resultconcatenatedquery + " OR ";
                            }
                            else
                            {
                                resultconcatenatedquery = resultconcatenatedquery + " AND ";
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return resultconcatenatedquery;
        }

        /// <summary>
        /// Method used for process insert, update & delete
        /// </summary>
        public int SetData(string databaseobject, Dictionary<string, object> parameters)
        {
            int numberofrowsaffected = 0;
            try
            {
                // Here bDbObjectTypeQuery alone decides between SQL text and a stored procedure;
                // there is no per-call argument as in GetData.
                DataSource = DatabaseFactory.CreateDatabase(LocalDB);
                if (bDbObjectTypeQuery)
                    command = DataSource.GetSqlStringCommand(databaseobject);
                else
                    command = DataSource.GetStoredProcCommand(databaseobject);

                if (parameters != null)
                {
                    foreach (var cell in parameters)
                    {
                        // Same type mapping as in GetData.
                        if (cell.Value == null)
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);
                        else if (cell.Value.GetType() == typeof(int) || cell.Value.GetType() == typeof(long))
                            DataSource.AddInParameter(command, cell.Key, DbType.Int64, cell.Value);
                        else if (cell.Value.GetType() == typeof(decimal))
                            DataSource.AddInParameter(command, cell.Key, DbType.Decimal, cell.Value);
                        else if (cell.Value.GetType() == typeof(Guid))
                            DataSource.AddInParameter(command, cell.Key, DbType.Guid, cell.Value);
                        else if ((cell.Value.GetType() == typeof(bool) || cell.Value.GetType() == typeof(bool?)))
                            DataSource.AddInParameter(command, cell.Key, DbType.Boolean, cell.Value);
                        else if (cell.Value.GetType() == typeof(DateTime))
                            DataSource.AddInParameter(command, cell.Key, DbType.DateTime, cell.Value.ToString());
                        else if (cell.Value.GetType() == typeof(string))
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);

                    }
                }
                // Returns the row count the provider reports; a procedure that switches off row
                // counts yields -1.
                numberofrowsaffected = DataSource.ExecuteNonQuery(command);
            }
            catch (Exception)
            {
                throw;
            }

            return numberofrowsaffected;
        }

        /// <summary>
        /// Method used for process insert, update & delete
        /// </summary>
        public object SetDataByScalar(string databaseobject, Dictionary<string, object> parameters)
        {
            // The initial 0 is replaced by whatever ExecuteScalar returns, which can be null or
            // DBNull.Value.
            object resultfromdb = 0;
            try
            {
                DataSource = DatabaseFactory.CreateDatabase(LocalDB);
                if (bDbObjectTypeQuery)
                    command = DataSource.GetSqlStringCommand(databaseobject);
                else
                    command = DataSource.GetStoredProcCommand(databaseobject);

                // Parameters are attached only for stored procedures; in SQL text mode the
                // dictionary is ignored, so the text must carry its own values.
                if (!bDbObjectTypeQuery)
                {
                    if (parameters != null)
                    {
                        foreach (var cell in parameters)
                        {
                            if (cell.Value == null)
                                DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);
                            else if (cell.Value.GetType() == typeof(int) || cell.Value.GetType() == typeof(long))
                                DataSource.AddInParameter(command, cell.Key, DbType.Int64, cell.Value);
                            else if (cell.Value.GetType() == typeof(decimal))
                                DataSource.AddInParameter(command, cell.Key, DbType.Decimal, cell.Value);
                            else if (cell.Value.GetType() == typeof(Guid))
                                DataSource.AddInParameter(command, cell.Key, DbType.Guid, cell.Value);
                            else if ((cell.Value.GetType() == typeof(bool) || cell.Value.GetType() == typeof(bool?)))
                                DataSource.AddInParameter(command, cell.Key, DbType.Boolean, cell.Value);
                            else if (cell.Value.GetType() == typeof(DateTime))
                                DataSource.AddInParameter(command, cell.Key, DbType.DateTime, cell.Value.ToString());
                            else if (cell.Value.GetType() == typeof(string))
                                DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);
                        }
                    }
                }
                resultfromdb = DataSource.ExecuteScalar(command);
            }
            catch (Exception)
            {
                throw;
            }

            return resultfromdb;
        }

        /// <summary>
        /// Method used for Savin data with Return value
        /// </summary>
        public int SaveData(string databaseobject, Dictionary<string, object> parameters)
        {
            int resultfromdb = 0;

            try
            {
                DataSource = DatabaseFactory.CreateDatabase(LocalDB);
                if (bDbObjectTypeQuery)
                    command = DataSource.GetSqlStringCommand(databaseobject);
                else
                    command = DataSource.GetStoredProcCommand(databaseobject);

                if (parameters != null)
                {
                    foreach (var cell in parameters)
                    {
                        // Same type mapping as in GetData.
                        if (cell.Value == null)
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);
                        else if (cell.Value.GetType() == typeof(int) || cell.Value.GetType() == typeof(long))
                            DataSource.AddInParameter(command, cell.Key, DbType.Int64, cell.Value);
                        else if (cell.Value.GetType() == typeof(decimal))
                            DataSource.AddInParameter(command, cell.Key, DbType.Decimal, cell.Value);
                        else if (cell.Value.GetType() == typeof(Guid))
                            DataSource.AddInParameter(command, cell.Key, DbType.Guid, cell.Value);
                        else if ((cell.Value.GetType() == typeof(bool) || cell.Value.GetType() == typeof(bool?)))
                            DataSource.AddInParameter(command, cell.Key, DbType.Boolean, cell.Value);
                        else if (cell.Value.GetType() == typeof(DateTime))
                            DataSource.AddInParameter(command, cell.Key, DbType.DateTime, cell.Value.ToString());
                        else if (cell.Value.GetType() == typeof(string))
                            DataSource.AddInParameter(command, cell.Key, DbType.String, cell.Value);

                    }
                }
                // Convert.ToInt32 turns a null result (no rows) into 0, rounds a decimal to the
                // nearest integer with halves going to even (2.5 becomes 2), and throws
                // InvalidCastException for DBNull.Value, which is rethrown.
                resultfromdb = Convert.ToInt32(DataSource.ExecuteScalar(command));

            }
            catch (Exception)
            {
                throw;
            }
            return resultfromdb;
        }

        #endregion Methods
    }
}
