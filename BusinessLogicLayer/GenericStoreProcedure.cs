using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;

namespace BusinessLogicLayer
{
    // Calls a stored procedure with parameters given as "Name|type|size|value|paramType"; the
    // type and paramType parts are ParamDBType / ParamType members by number or by name.
    // Null or blank entries are skipped.
    public class GenericStoreProcedure
    {
        public enum ParamDBType { DBString, String, DBDate, Varchar }
        public enum ParamType { StringValue, Rec }

        // All the result sets of the procedure.
        public DataSet Procedure_DataSet(string[] parameters, string spName)
        {
            DataSet ds = new DataSet();
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            using (SqlCommand cmd = new SqlCommand(spName, con))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 0;
                foreach (string[] p in Entries(parameters))
                {
                    ParamDBType type = (ParamDBType)Enum.Parse(typeof(ParamDBType), p[1]);
                    if (type == ParamDBType.DBDate)
                        cmd.Parameters.Add("@" + p[0], SqlDbType.DateTime).Value = DateTime.Parse(p[3], CultureInfo.InvariantCulture);
                    else
                        cmd.Parameters.Add("@" + p[0], type == ParamDBType.String ? SqlDbType.NVarChar : SqlDbType.VarChar, int.Parse(p[2])).Value = p[3];
                }
                da.Fill(ds);
            }
            return ds;
        }

        // The same call as an EXEC statement (for the debug dumps).
        public string PrepareExecuteSpContent(string[] parameters, string spName)
        {
            StringBuilder sb = new StringBuilder("EXEC " + spName);
            string comma = " ";
            foreach (string[] p in Entries(parameters))
            {
                sb.Append(comma + "@" + p[0] + "='" + p[3].Replace("'", "''") + "'");
                comma = ", ";
            }
            return sb.ToString();
        }

        // Name, type, size and value of each entry that is not null or blank.
        static IEnumerable<string[]> Entries(string[] parameters)
        {
            foreach (string entry in parameters)
            {
                if (string.IsNullOrWhiteSpace(entry)) continue;
                string[] parts = entry.Split('|');
                yield return new[] { parts[0], parts[1], parts[2], string.Join("|", parts, 3, parts.Length - 4) };
            }
        }
    }
}
