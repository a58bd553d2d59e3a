using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Web;

namespace BusinessLogicLayer
{
    public class GenericMethod
    {
        // select dbo.<functionName>(@p0, @p1, ...) with the '~'-separated arguments; 0 when NULL.
        public int CallGeneric_ScalerFunction_Int(string functionName, string arguments)
        {
            string[] values = arguments.Split('~');
            string[] names = new string[values.Length];
            using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
            using (SqlCommand cmd = new SqlCommand())
            {
                for (int i = 0; i < values.Length; i++)
                {
                    names[i] = "@p" + i;
                    cmd.Parameters.AddWithValue(names[i], values[i]);
                }
                cmd.CommandText = "select dbo." + functionName + "(" + string.Join(", ", names) + ")";
                cmd.Connection = con;
                con.Open();
                object result = cmd.ExecuteScalar();
                return result == null || result is DBNull ? 0 : Convert.ToInt32(result);
            }
        }

        // Writes the text to a path of the site (relative to the page, or ~/...), creating its
        // folder; append adds to an existing file.
        public void WriteFile(string content, string virtualPath, bool append)
        {
            string path = HttpContext.Current.Server.MapPath(virtualPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (append)
                File.AppendAllText(path, content);
            else
                File.WriteAllText(path, content);
        }
    }
}
