using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using Selronix.SevenOffice;

// What the job tests share: app.config.xml pointed at the stand-ins that tests/run.sh started, and
// direct SQL on the POS database for giving input and reading results.
static class TestSetup
{
    // The service's log, as SO_ErrorHandler writes it.
    public const string Log = @"c:\Selronix\Selronix SevenOffice Synchronization\Sync_SevenOffice.txt";

    public static readonly string ConnectionString = "Data Source=127.0.0.1," + Environment.GetEnvironmentVariable("POS_TEST_PORT") +
        ";Initial Catalog=POS;User Id=sa;Password=x;Max Pool Size=500; Min Pool Size=10";

    // Writes app.config.xml with the stand-ins' connection string and credentials; settings are key, value pairs
    // (every job enabled and due on every pass unless given).
    public static void Configure(params string[] settings)
    {
        var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><connectionStrings><add name=\"constr_online\" connectionString=\"" +
            ConnectionString + "\" providerName=\"System.Data.SqlClient\"/></connectionStrings><appSettings>");
        string[] all = { "ApplicationId", Environment.GetEnvironmentVariable("SO_TEST_APPID"), "Username", Environment.GetEnvironmentVariable("SO_TEST_USER"),
            "Password", Environment.GetEnvironmentVariable("SO_TEST_PASSWORD"), "IdentityId", "00000000-0000-0000-0000-0000000000aa" };
        for (int i = 0; i < all.Length; i += 2)
            if (Array.IndexOf(settings, all[i]) < 0) xml.AppendFormat("<add key=\"{0}\" value=\"{1}\"/>", all[i], all[i + 1]);
        for (int i = 0; i < settings.Length; i += 2) xml.AppendFormat("<add key=\"{0}\" value=\"{1}\"/>", settings[i], settings[i + 1]);
        File.WriteAllText(SO_DataObject.GetConfigFilePath(), xml.Append("</appSettings></configuration>").ToString());
        // The data layer keeps the connection string it read first; read again as the service reads it.
        SO_DataObject.ConnectionString = new SO_DataObject().Get_ConnectionString();
    }

    // Logs the container in to the SO stand-in as SO_Synchronization.Authenticate does (HasSession, else Login).
    public static CookieContainer Session(CookieContainer cookies)
    {
        var auth = new SO.Service_Ref_Authenticate.Authenticate { CookieContainer = cookies };
        if (!auth.HasSession())
            auth.Login(new SO.Service_Ref_Authenticate.Credential { ApplicationId = new Guid(Environment.GetEnvironmentVariable("SO_TEST_APPID")), IdentityId = Guid.Empty,
                Username = Environment.GetEnvironmentVariable("SO_TEST_USER"), Password = Environment.GetEnvironmentVariable("SO_TEST_PASSWORD") });
        return cookies;
    }

    public static int Exec(string sql, params object[] values)
    {
        using (var con = new SqlConnection(ConnectionString))
        {
            con.Open();
            return Command(con, sql, values).ExecuteNonQuery();
        }
    }

    public static DataTable Query(string sql, params object[] values)
    {
        using (var con = new SqlConnection(ConnectionString))
        {
            var table = new DataTable();
            new SqlDataAdapter(Command(con, sql, values)).Fill(table);
            return table;
        }
    }

    // Values are bound as @p0, @p1, ...
    static SqlCommand Command(SqlConnection con, string sql, object[] values)
    {
        var cmd = new SqlCommand(sql, con);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        return cmd;
    }
}
