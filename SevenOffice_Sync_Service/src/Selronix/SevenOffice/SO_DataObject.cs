/*
 * Reads contacts with their addresses, contact persons, payment terms and countries from a SQL
 * Server database, and inserts payment terms, payment-term lines and countries. Each query or
 * insert method opens a new SqlConnection from the static ConnectionString, runs one command and,
 * on its normal path, closes and disposes the connection before returning. Calls therefore need no
 * particular order, beyond the connection string being set, which the constructor handles. Lookups
 * return 0 or -1 when nothing matches. Inserts return the affected row count or -1, and each
 * computes its new key as the table's current maximum plus one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// con, adp, cmd and dtb are replaced by each query or insert method, so an instance only
        /// holds the objects of its latest call. Two calls running at once on the same instance
        /// would overwrite each other's connection and command.
        /// </summary>
        SqlConnection con;
        SqlDataAdapter adp;
        SqlCommand cmd;
        DataTable dtb;
        SqlTransaction trans;
        SO_ErrorHandler errhndlr_obj;
        bool bl;
        /// <summary>
        /// Result of the latest insert: the row count from ExecuteNonQuery, or -1 when the insert
        /// threw.
        /// </summary>
        int ex_stat;
        string _ApplicationId;
        string _Username;
        string _Password;
        string _IdentityId;
        /// <summary>
        /// Static, so one connection string is shared by all instances; setting it through the
        /// ConnectionString property changes it for every later call on any instance.
        /// </summary>
        static string _ConnectionString_POS;
        
         
        System.IO.FileInfo _fileinfo;
        System.IO.FileStream _filestream; 
        System.IO.StreamReader sr; 
        System.IO.StreamWriter sw;
        string str_line;
        string _changedFromDate;
        string conf_val;





        public SO_DataObject()
        {
            // The shared connection string is loaded through Get_ConnectionString only while it is
            // null or empty; once a non-empty value is stored, later instances reuse it without
            // loading again.
            if (ConnectionString == null || ConnectionString == "")
            {
                _ConnectionString_POS = Get_ConnectionString();
                ConnectionString = _ConnectionString_POS;
            }
            if (con != null)
            {
                con.Dispose();
            }
            if (adp != null)
            {
                adp.Dispose();
            }
            if (cmd != null)
            {
                cmd.Dispose();
            }
            if (trans != null)
            {
                trans.Dispose();
            }
            dtb = null;
            ex_stat = 0;
            bl = true;
        }







        /// <summary>
        /// Every method below builds its SqlConnection from this value at call time, so a new value
        /// applies from the next call on.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                return _ConnectionString_POS;
            }
            set
            {
                _ConnectionString_POS = value;
            }
        }
        public string ApplicationId
        {
            get
            {
                return _ApplicationId;
            }
            set
            {
                _ApplicationId = value;
            }
        }
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                _Username = value;
            }
        }
        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }
        public string IdentityId
        {
            get
            {
                return _IdentityId;
            }
            set
            {
                _IdentityId = value;
            }
        }
        /// <summary>
        ///  Fetch Webshop_Contac_Listing from Payroll
        /// </summary>
        /// <param name="_contid"></param>
        /// <returns></returns>
        public System.Data.DataTable Fetch_Webshop_Contac_Listing(int _contid)
        {
            // Returns one row per contact from G_CONTAC with its addresses flattened into columns.
            // A _contid of -1 selects all contacts whose Online_Reference is null or empty,
            // ordered by CUSTID. Any other value selects only rows with that CONTID, and an
            // unknown id gives an empty table.
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            if (_contid == -1)
            {
                // Subqueries on G_DELI, linked by SOURCEID = CONTID, fill the DLV_ columns from a
                // row with ADRTYPE 1 and the POSTAL_ columns from a row with ADRTYPE 2. A contact
                // with only an ADRTYPE 1 row gets filled DLV_ columns and ISNULL defaults in every
                // POSTAL_ column. ISNULL returns its first argument's type, so the '' default
                // takes that column's type. Total_Cpers_Count is 0 when the contact has no g_cpers
                // rows. CONTID, CUSTID and PRIVATE are not wrapped and can be DBNull.
                cmd = new SqlCommand(@"select CONTID,CUSTID,ISNULL(cnt.NAME,'')
	as NAME,cnt.[PRIVATE],ISNULL(cnt.PHONE1,'') as PHONE1,ISNULL(cnt.PHONE2,'') 
	as PHONE2,ISNULL(cnt.EMAIL,'') as EMAIL,ISNULL(cnt.WWW,'') as WWW,
	 isNULL(cnt.ENTERNO,'') as ENTERNO,

	 ISNULL((select top 1 ADDRESSID from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'')
	    as DLV_ADDRESSID,

	   ISNULL((select top 1 ZIPCODE from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'')
	    as DLV_ZIPCODE,
		
		
		
		ISNULL((select top 1 CITY from G_DELI where G_DELI.SOURCEID=cnt.CONTID
		 and ADRTYPE=1),'') as DLV_CITY,ISNULL((select top 1 STREET from G_DELI where
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'') as DLV_STREET,

ISNULL((select top 1 REGION from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'') as DLV_REGION ,

		  ISNULL((select top 1 ADDRESSID from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'')
	    as POSTAL_ADDRESSID,



		  ISNULL((select top 1 ZIPCODE from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') 
		  as POSTAL_ZIPCODE,ISNULL((select top 1 CITY from G_DELI where G_DELI.SOURCEID=cnt.CONTID 
		  and ADRTYPE=2),'') as POSTAL_CITY,ISNULL((select top 1 STREET from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') as POSTAL_STREET, 

 ISNULL((select top 1 REGION from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') as POSTAL_REGION ,


ISNULL( (select count(cpersid) from g_cpers where g_cpers.contid=cnt.contid),0) as Total_Cpers_Count
from G_CONTAC cnt 
where ISNULL(cnt.Online_Reference,'')='' order by cnt.CUSTID asc", con);
            }
            else
            {
                // Same column list as the -1 branch; only the WHERE clause differs. A column added
                // to one of the three contact queries must be added to the others for the result
                // tables to keep the same shape.
                cmd = new SqlCommand(@"select CONTID,CUSTID,ISNULL(cnt.NAME,'')
	as NAME,cnt.[PRIVATE],ISNULL(cnt.PHONE1,'') as PHONE1,ISNULL(cnt.PHONE2,'') 
	as PHONE2,ISNULL(cnt.EMAIL,'') as EMAIL,ISNULL(cnt.WWW,'') as WWW,
	 isNULL(cnt.ENTERNO,'') as ENTERNO,

	 ISNULL((select top 1 ADDRESSID from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'')
	    as DLV_ADDRESSID,

	   ISNULL((select top 1 ZIPCODE from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'')
	    as DLV_ZIPCODE,
		
		
		
		ISNULL((select top 1 CITY from G_DELI where G_DELI.SOURCEID=cnt.CONTID
		 and ADRTYPE=1),'') as DLV_CITY,ISNULL((select top 1 STREET from G_DELI where
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'') as DLV_STREET,

ISNULL((select top 1 REGION from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'') as DLV_REGION ,

		  ISNULL((select top 1 ADDRESSID from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'')
	    as POSTAL_ADDRESSID,



		  ISNULL((select top 1 ZIPCODE from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') 
		  as POSTAL_ZIPCODE,ISNULL((select top 1 CITY from G_DELI where G_DELI.SOURCEID=cnt.CONTID 
		  and ADRTYPE=2),'') as POSTAL_CITY,ISNULL((select top 1 STREET from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') as POSTAL_STREET, 

 ISNULL((select top 1 REGION from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') as POSTAL_REGION ,


ISNULL( (select count(cpersid) from g_cpers where g_cpers.contid=cnt.contid),0) as Total_Cpers_Count
from G_CONTAC cnt 
where  cnt.contid=@contid", con);
                // Passed as a parameter, so the id is never spliced into the SQL text.
                cmd.Parameters.AddWithValue("@contid", _contid);

            }
            adp = new SqlDataAdapter(cmd);

            dtb = new DataTable();
            // Fill works on the already open connection and leaves it open; it is closed
            // explicitly in the finally block, also when the query fails.
            try
            {
                adp.Fill(dtb);
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return dtb;
        }

        /// <summary>
        ///  Fetch Webshop_Contac_Listing_To_Be_Updated from Payroll
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable Fetch_Webshop_Contac_Listing_To_Be_Updated()
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }


           
                // Same columns as Fetch_Webshop_Contac_Listing, preceded by an empty ACT_ID
                // column. Rows are contacts whose STATUS equals UPDATE in any letter case, because
                // UPPER is applied before comparing. A NULL STATUS never matches.
                cmd = new SqlCommand(@"
select '' as ACT_ID,CONTID,CUSTID,ISNULL(cnt.NAME,'')
	as NAME,cnt.[PRIVATE],ISNULL(cnt.PHONE1,'') as PHONE1,ISNULL(cnt.PHONE2,'') 
	as PHONE2,ISNULL(cnt.EMAIL,'') as EMAIL,ISNULL(cnt.WWW,'') as WWW,
	 isNULL(cnt.ENTERNO,'') as ENTERNO,

	 ISNULL((select top 1 ADDRESSID from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'')
	    as DLV_ADDRESSID,

	   ISNULL((select top 1 ZIPCODE from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'')
	    as DLV_ZIPCODE,
		
		
		
		ISNULL((select top 1 CITY from G_DELI where G_DELI.SOURCEID=cnt.CONTID
		 and ADRTYPE=1),'') as DLV_CITY,ISNULL((select top 1 STREET from G_DELI where
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'') as DLV_STREET,

ISNULL((select top 1 REGION from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=1),'') as DLV_REGION ,

		  ISNULL((select top 1 ADDRESSID from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'')
	    as POSTAL_ADDRESSID,



		  ISNULL((select top 1 ZIPCODE from G_DELI where G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') 
		  as POSTAL_ZIPCODE,ISNULL((select top 1 CITY from G_DELI where G_DELI.SOURCEID=cnt.CONTID 
		  and ADRTYPE=2),'') as POSTAL_CITY,ISNULL((select top 1 STREET from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') as POSTAL_STREET, 

 ISNULL((select top 1 REGION from G_DELI where 
		  G_DELI.SOURCEID=cnt.CONTID and ADRTYPE=2),'') as POSTAL_REGION ,


ISNULL( (select count(cpersid) from g_cpers where g_cpers.contid=cnt.contid),0) as Total_Cpers_Count
from G_CONTAC cnt 
where  UPPER(cnt.STATUS)='UPDATE'", con);
            


            adp = new SqlDataAdapter(cmd);

            dtb = new DataTable();
            // Unlike Fetch_Webshop_Contac_Listing there is no try/finally here, so the close and
            // dispose steps run only when Fill succeeds.
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return dtb;
        }
        /// <summary>
        ///  Fetch Webshop_Contac_Person_Listing from Payroll
        /// </summary>
        /// <param name="_contid"></param>
        /// <returns></returns>
        public System.Data.DataTable Fetch_Webshop_Contac_Person_Listing(int _contid)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // Lists the contact persons of one contact. Ids and text columns get ISNULL defaults,
            // but BDATE is returned as stored, so rows can carry DBNull there. A contid with no
            // persons gives an empty table.
            cmd = new SqlCommand(@"select ISNULL(CPERSID,0) as CPERSID,ISNULL(CONTID,0) as CONTID,




ISNULL(FIRSTNAME,'') as FIRSTNAME,
ISNULL(LASTNAME,'') as LASTNAME,
ISNULL(PHONEWORK,'') as PHONEWORK,
ISNULL(FAX,'') as FAX,
ISNULL(CELLUAR,'') as CELLUAR,
ISNULL(EMAIL,'') as EMAIL,
BDATE,
ISNULL(WWW,'') as WWW
from g_CPERS where contid=@contid
", con);

            cmd.Parameters.AddWithValue("@contid", _contid);
            adp = new SqlDataAdapter(cmd);

            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return dtb;
        }

        /// <summary>
        /// Get ContacId on SO from Online Reference or ContacId
        /// </summary>
        /// <param name="_so_contac_id"></param>
        /// <returns></returns>
        public int Check_Contac_On_SO_ContacId(string _so_contac_id)
        {
            // Stays 0 when nothing matches or the query fails; callers cannot tell those two cases
            // apart.
            int c = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            try
            {
                // MAX picks a single CONTID when the reference and the numeric id match different
                // contacts. Example: an input of "15" matching contact 30 by Online_Reference,
                // while contact 15 also exists, returns 30. With no match MAX is NULL and COALESCE
                // turns it into 0.
                cmd = new SqlCommand("select  COALESCE(MAX(isnull(contid,0)), 0) as contid  from G_CONTAC where ((Online_Reference = @Online_Reference) or (CONTID=@CONTID))", con);
                cmd.Parameters.AddWithValue("@Online_Reference", _so_contac_id);
                // Text that is not a whole number, for example an online reference like "A12",
                // matches no CONTID (NULL) and is looked up by Online_Reference alone.
                int _so_contid;
                cmd.Parameters.AddWithValue("@CONTID", int.TryParse(_so_contac_id, out _so_contid) ? (object)_so_contid : DBNull.Value);
                // ExecuteScalar runs the query twice: once for the DBNull test and once more to
                // read the value.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    c = 0;
                }
                else
                {
                    c = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();

            }
            catch
            {
                // Any exception ends here. The try block's own close and dispose were skipped, so
                // the connection is closed in this branch.
                c = 0;
                con.Close();
                con.Dispose();

            }
            return c;
        }

        /// <summary>
        /// Get New Contid from online custId
        /// </summary>
        /// <param name="_custid"></param>
        /// <returns></returns>
        public int  Get_ContacId_On_SO_CustId(int _custid)
        {

            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open(); 
            }
            // With no row for the CUSTID, ExecuteScalar returns null rather than DBNull. IsDBNull
            // is then false and Convert.ToInt32(null) yields 0, so a missing row and a NULL CONTID
            // both give 0. Several contacts with one CUSTID yield whichever row top 1 returns
            // first.
            cmd = new SqlCommand("select top 1 CONTID from G_CONTAC where CUSTID=@CUSTID", con);
            cmd.Parameters.AddWithValue("@CUSTID",_custid);
            try
            {
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    return 0;
                } 
                else
                {
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }

            }
            catch
            {
                // Errors are rethrown unchanged. The finally block disposes the command and closes
                // the connection on every path, including after a successful return.
                throw;

            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
        }

        /// <summary>
        /// Get Payterm
        /// </summary>
        /// <returns></returns>
        public int Check_Payterm()
        {
            int c = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // Gives the highest PAYTERMID in G_PAYTERM, or -1 when the table is empty or all ids
            // are NULL. The aggregate yields a single row, which top 1 returns. Errors are not
            // caught here and reach the caller.
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PAYTERMID,-1)), -1)  as PAYTERMID   from G_PAYTERM  order by PAYTERMID asc", con);
            if (Convert.IsDBNull(cmd.ExecuteScalar()))
            {
                c = -1;
            }
            else
            {
                c = Convert.ToInt32(cmd.ExecuteScalar());
            }
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return c;

        }

        public int Check_PaytermL(int _paytermid)
        {
            int c = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PAYTERMLINEID,-1)), -1)  as PAYTERMLINEID   from G_PAYTERML where PAYTERMID=@PAYTERMID  order by PAYTERMLINEID asc", con);
            cmd.Parameters.AddWithValue("@PAYTERMID", _paytermid);
            if (Convert.IsDBNull(cmd.ExecuteScalar()))
            {
                c = -1;
            }
            else
            {
                c = Convert.ToInt32(cmd.ExecuteScalar());
            }
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return c;

        }

        /// <summary>
        /// Insert Payterm Item
        /// </summary>
        /// <param name="_DESCRIPTION"></param>
        /// <param name="_PAYTERMID"></param>
        /// <param name="_Online_Reference"></param>
        /// <returns></returns>
        public int Insert_Payterm_Item_Entry(string _DESCRIPTION, int _PAYTERMID, string _Online_Reference)
        {

            try
            {
                ex_stat = -1;
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                cmd = new SqlCommand(@"INSERT INTO G_PAYTERML([PAYTERMLINEID]
      ,[PAYTERMID]
      ,[DESCRIPTION]
      ,[DeletedStatus]
      ,[SynDatetime]
      ,[Online_Reference]) VALUES((select isnull(max(PAYTERMLINEID),0) as PAYTERMLINEID from G_PAYTERML) +1,@PAYTERMID,@DESCRIPTION,NULL,getdate(),@Online_Reference)", con);
                cmd.Parameters.AddWithValue("@PAYTERMID", _PAYTERMID);
                // A null description or reference is stored as an empty string rather than NULL.
                cmd.Parameters.AddWithValue("@DESCRIPTION", _DESCRIPTION ?? "");
                cmd.Parameters.AddWithValue("@Online_Reference", _Online_Reference ?? "");
                // ExecuteNonQuery reports the number of inserted rows, 1 for this single VALUES
                // row, and that count is returned.
                ex_stat = cmd.ExecuteNonQuery();
                con.Close();
                con.Dispose();
                cmd.Dispose();
                return ex_stat;

            }
            catch  
            {
                // Any failure, including opening the connection, returns -1.
                ex_stat = -1;
                con.Close();
                con.Dispose();
                return ex_stat;
            }


        }

        /// <summary>
        /// Adds one payment term whose PAYTERMID is one above the table's current maximum, or 1
        /// when the table is empty. Returns 1, or -1 on any error, because ex_stat is set to -1
        /// before anything can throw.
        /// </summary>
        public int Insert_Payterm_Entry(string _DESCRIPTION)
        {
            try
            {
                ex_stat = -1;
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                cmd = new SqlCommand(@"INSERT INTO G_PAYTERM([PAYTERMID]
      ,[DESCRIPTION]
      ,[DeletedStatus]
      ,[SynDatetime]) VALUES((select isnull(max(PAYTERMID),0) as PAYTERMID from G_PAYTERM) +1,@DESCRIPTION,NULL,getdate())", con);
                // A null description is stored as an empty string.
                cmd.Parameters.AddWithValue("@DESCRIPTION", _DESCRIPTION ?? "");
                ex_stat = cmd.ExecuteNonQuery();
                con.Close();
                con.Dispose();
                cmd.Dispose();
                return ex_stat;

            }
            catch  
            {
                con.Close();
                con.Dispose();
                return ex_stat;
            }
        }

        /// <summary>
        /// Get countryId
        /// </summary>
        /// <returns></returns>
        public int Get_CountryId()
        {
            int c = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            try
            {
                // Gives the highest COUNTRYID in G_COUNTRY, or -1 when the table is empty. The
                // catch also returns -1, so an empty table and a failed query look the same to the
                // caller.
                cmd = new SqlCommand(@"select top 1     COALESCE(MAX(isnull(COUNTRYID,-1)), -1)  as COUNTRYID from G_COUNTRY  order by COUNTRYID asc", con);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    c = -1;
                }
                else
                {
                    c = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();

            }
            catch  
            {
                c = -1;
                con.Close();
                con.Dispose();

            }

            return c;

        }


        /// <summary>
        /// Insert Country
        /// </summary>
        /// <param name="_country_name"></param>
        /// <returns></returns>
        public int Insert_Country(string _country_name)
        {
            try
            {
                ex_stat = -1;
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                // COUNTRYID is the table maximum plus one, or 1 when empty. TIMESTAMP is stored as
                // an empty string, DeletedStatus as NULL and SynDatetime as the server's current
                // time. Returns 1, or -1 because ex_stat is preset before the insert.
                cmd = new SqlCommand(@"INSERT INTO G_COUNTRY([COUNTRYID]
      ,[COUNTRYNAME]
      ,[TIMESTAMP]
      ,[DeletedStatus]
      ,[SynDatetime]) VALUES((select isnull(max(COUNTRYID),0) as COUNTRYID from G_COUNTRY) +1,@COUNTRYNAME,'',NULL,getdate())", con);
                // A null country name is stored as an empty string.
                cmd.Parameters.AddWithValue("@COUNTRYNAME", _country_name ?? "");
                ex_stat = cmd.ExecuteNonQuery();
                con.Close();
                con.Dispose();
                cmd.Dispose();
                return ex_stat;

            }
            catch  
            {
                con.Close();
                con.Dispose();
                return ex_stat;
            }
        }





    }
}
