/*
 * Turns SQL text assembled from table, field, where and order-by fragments into DataTables, string
 * grids or row counts. Each call opens a new SqlConnection on the connection string chosen in the
 * constructor. GetFieldValue flattens a result into a [row, column] string grid with a single "n"
 * cell for no rows, and AddDataToDropDownList recognises that cell, so the two are used as a pair.
 * The page-rights check reads the session and writes the response of HttpContext.Current, so it
 * only works inside a web request with session state. Apart from the connection string, no state
 * is kept between calls.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;

namespace BusinessLogicLayer
{
    // The pages' access to the database: plain SQL built from the parts the pages hand over.
    public class DBEngine
    {
        readonly string connectionString;

        public DBEngine(string connectionString)
        {
            // Both null and "" fall back to the DBConnectionDefault app setting, so new
            // DBEngine(null) and new DBEngine("") connect alike.
            this.connectionString = string.IsNullOrEmpty(connectionString)
                ? ConfigurationManager.AppSettings["DBConnectionDefault"] : connectionString;
        }

        public DataTable GetDataTable(string sql)
        {
            DataTable dt = new DataTable();
            // No Open call is needed: Fill opens the closed connection itself and closes it again
            // afterwards.
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlDataAdapter da = new SqlDataAdapter(sql, con))
                da.Fill(dt);
            return dt;
        }

        /// <summary>
        /// A null or empty where leaves the where clause out, which selects every row.
        /// </summary>
        public DataTable GetDataTable(string table, string fields, string where)
        {
            return GetDataTable(Select(table, fields, where, null));
        }

        // The rows as text, [row, column]; DBNull reads as "". With no row, [0,0] is "n".
        public string[,] GetFieldValue(string table, string fields, string where, int columns)
        {
            return GetFieldValue(table, fields, where, columns, null);
        }

        public string[,] GetFieldValue(string table, string fields, string where, int columns, string orderBy)
        {
            DataTable dt = GetDataTable(Select(table, fields, where, orderBy));
            if (dt.Rows.Count == 0)
                return new string[,] { { "n" } };
            // Only the first `columns` columns are read; a count above the query's column count
            // makes the row indexer throw IndexOutOfRangeException.
            string[,] values = new string[dt.Rows.Count, columns];
            for (int i = 0; i < dt.Rows.Count; i++)
                for (int j = 0; j < columns; j++)
                    values[i, j] = Convert.ToString(dt.Rows[i][j]);
            return values;
        }

        public int SetFieldValue(string table, string setClause, string where)
        {
            // Unlike Select, the where part is always written, so where must not be empty: "" ends
            // the statement in a bare where, which the server rejects.
            return Execute("update " + table + " set " + setClause + " where " + where);
        }

        public int InsurtFieldValue(string table, string columns, string values)
        {
            // columns and values are pasted in as given, so text values must already carry their
            // SQL quotes; the result is the number of rows inserted.
            return Execute("insert into " + table + " (" + columns + ") values (" + values + ")");
        }

        // Value in column 0, text in column 1; an "n" result leaves the list empty.
        public void AddDataToDropDownList(string[,] data, DropDownList list)
        {
            list.Items.Clear();
            // data needs at least two columns; e.g. {{"7","Delhi"}} adds one item that shows Delhi
            // and has the value 7.
            if (data[0, 0] == "n")
                return;
            for (int i = 0; i < data.GetLength(0); i++)
                list.Items.Add(new ListItem(data[i, 1], data[i, 0]));
        }

        // The database server's date and time.
        public DateTime GetDate()
        {
            return Convert.ToDateTime(GetDataTable("select getdate()").Rows[0][0]);
        }

        // Not signed in: ends the session and sends the browser to the sign-in page, which comes
        // back here. Signed in: refuses the page when the user's group has no right to it.
        public void Call_CheckPageaccessebility(string url)
        {
            HttpContext context = HttpContext.Current;
            if (context.Session["userid"] == null)
            {
                context.Session.Abandon();
                // Redirect ends the request by throwing ThreadAbortException, so the rights query
                // below only runs for a signed-in user.
                context.Response.Redirect(FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl));
            }
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("select count(*) from tbl_master_groupPageRights where gpr_groupId = @group and gpr_page = @page", con))
            {
                cmd.Parameters.AddWithValue("@group", Convert.ToString(context.Session["usergoup"]));
                cmd.Parameters.AddWithValue("@page", Path.GetFileName(new Uri(url).AbsolutePath));
                con.Open();
                if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                    return;
            }
            // Clear drops anything already buffered, so the body is only the refusal text; End
            // stops the page from running further.
            context.Response.Clear();
            context.Response.StatusCode = 403;
            context.Response.Write("You have no right to open this page.");
            context.Response.End();
        }

        // Records a report mail to the contact's e-mail address in tbl_trans_outMail (the mailer
        // sends from there); false when the contact has no address.
        public bool SendReportSt(string html, string contactId, string date, string subject)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("select top 1 eml_email from tbl_master_email where eml_cntId = @id and eml_email <> ''", con))
            {
                cmd.Parameters.AddWithValue("@id", contactId);
                con.Open();
                // No matching row gives null, which Convert.ToString turns into "", so a contact
                // without an address returns false before anything is inserted.
                string to = Convert.ToString(cmd.ExecuteScalar());
                if (to == "")
                    return false;
                // The same command is reused: @id stays bound and the four new parameters are
                // added to it, so the insert runs on the connection that is still open.
                cmd.CommandText = "insert into tbl_trans_outMail (om_contactId, om_to, om_subject, om_body, om_reportDate, om_createDate) values (@id, @to, @subject, @body, @date, getdate())";
                cmd.Parameters.AddWithValue("@to", to);
                cmd.Parameters.AddWithValue("@subject", subject);
                cmd.Parameters.AddWithValue("@body", html);
                cmd.Parameters.AddWithValue("@date", date);
                return cmd.ExecuteNonQuery() > 0;
            }
        }

        static string Select(string table, string fields, string where, string orderBy)
        {
            // e.g. Select("t", "a, b", "x = 1", "a") gives "select a, b from t where x = 1 order
            // by a".
            string sql = "select " + fields + " from " + table;
            if (!string.IsNullOrEmpty(where))
                sql += " where " + where;
            if (!string.IsNullOrEmpty(orderBy))
                sql += " order by " + orderBy;
            return sql;
        }

        int Execute(string sql)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                con.Open();
                // Returns the number of rows the statement affected.
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
