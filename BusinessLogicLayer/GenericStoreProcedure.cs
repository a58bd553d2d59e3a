using System;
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
                foreach (string entry in parameters)
                {
                    if (string.IsNullOrWhiteSpace(entry)) continue;
                    string name, value;
                    ParamDBType type;
                    int size;
                    Split(entry, out name, out type, out size, out value);
                    if (type == ParamDBType.DBDate)
                        cmd.Parameters.Add("@" + name, SqlDbType.DateTime).Value = DateTime.Parse(value, CultureInfo.InvariantCulture);
                    else
                        cmd.Parameters.Add("@" + name, type == ParamDBType.String ? SqlDbType.NVarChar : SqlDbType.VarChar, size).Value = value;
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
            foreach (string entry in parameters)
            {
                if (string.IsNullOrWhiteSpace(entry)) continue;
                string name, value;
                ParamDBType type;
                int size;
                Split(entry, out name, out type, out size, out value);
                sb.Append(comma + "@" + name + "='" + value.Replace("'", "''") + "'");
                comma = ", ";
            }
            return sb.ToString();
        }

        static void Split(string entry, out string name, out ParamDBType type, out int size, out string value)
        {
            string[] parts = entry.Split('|');
            name = parts[0];
            type = (ParamDBType)Enum.Parse(typeof(ParamDBType), parts[1]);
            size = int.Parse(parts[2]);
            value = string.Join("|", parts, 3, parts.Length - 4);
        }
    }
}
