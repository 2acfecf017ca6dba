/*
 * Records sync timestamps in text files and runs SQL Server queries that read orders, order lines
 * and VAT codes. Each database method opens a new connection from ConnectionString, keeps it and
 * its command, adapter and result table in the shared instance fields con, cmd, adp and dtb, runs
 * one query, and closes the connection before it returns or rethrows. Because those fields are
 * shared, calls on one instance must not run at the same time. The order listings return G_ORDER
 * rows linked to pending insert or update activities in Site_Activities_Details, with delivery and
 * invoice address columns from G_DELI. The lookups map VAT rates, VAT code ids and product ids to
 * each other, or find and allocate order LINKIDs, and return fixed fallbacks when nothing matches.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.IO;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Writes the current UTC time as "yyyy-MM-dd HH:mm:ss" into one file picked by _opt: 0, 1,
        /// 2, 3, 4 and 14 each name their own file, and any other value writes nothing. The shared
        /// sw field holds the writer.
        /// </summary>
        public void MakeEntry_Last_Sync_Date(int _opt)
        {
            string path = @"C:\Selronix\Selronix SevenOffice Synchronization\SO_Files";

            // CreateDirectory also creates any missing parent folders, so the first run works on a
            // machine without the folder.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }


            if (_opt == 0)
            {
                // This StreamWriter constructor overwrites an existing file, so the file only ever
                // holds the latest timestamp. The time is UTC, not local clock time.
                sw = new StreamWriter(path + @"\Prd_Grp_Sync_Date.txt");
                sw.Write(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                // Close flushes the text to disk. Without it the file could stay empty.
                sw.Close();
                sw.Dispose();
            }

            if (_opt == 1)
            {
                sw = new StreamWriter(path + @"\Prd_Sync_Date.txt");
                sw.Write(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.Close();
                sw.Dispose();
            }

            if (_opt == 2)
            {
                sw = new StreamWriter(path + @"\Cnt_Sync_Date.txt");
                sw.Write(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.Close();
                sw.Dispose();
            }

            if (_opt == 3)
            {
                sw = new StreamWriter(path + @"\Ord_Sync_Date.txt");
                sw.Write(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.Close();
                sw.Dispose();
            }

            if (_opt == 4)
            {
                sw = new StreamWriter(path + @"\Vat_Sync_Date.txt");
                sw.Write(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.Close();
                sw.Dispose();
            }

            if (_opt == 14)
            {
                sw = new StreamWriter(path + @"\LastUsed_Sync_Date.txt");
                sw.Write(System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.Close();
                sw.Dispose();
            }
        }


        /// <summary>
        /// Kept beside the newer listing method below. The join itself has no filter, so every
        /// Site_Activities_Details row whose SECTION_ID equals the order's LINKID is paired with
        /// the order, whatever its section, action or status. Only the IN subquery needs one
        /// pending activity to exist.
        /// </summary>
        public DataTable Fetch_POS_Order_Listing_To_Be_Updated_Old()
        {
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // Columns prefixed Dlv come from G_DELI rows with ADRTYPE 1, and those prefixed Inv
            // from ADRTYPE 2. ISNULL only applies when a row is found. A contact with no such
            // address row gives NULL, not an empty string. TOP 1 has no ORDER BY, so with several
            // rows any one may be taken.
            cmd = new SqlCommand("select Site_Activities_Details.ACT_ID,Site_Activities_Details.SECTION,\r\n(select top 1 ISNULL(STREET,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_Street,\r\n(select top 1 ISNULL(REGION,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_Region,\r\n(select top 1 ISNULL(CITY,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_City,\r\n(select top 1 ISNULL(ZIPCODE,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_Zipcode,\r\n(select top 1 ISNULL(STREET,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_Street,\r\n(select top 1 ISNULL(REGION,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_Region,\r\n\r\n(select top 1 ISNULL(CITY,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_City,\r\n(select top 1 ISNULL(ZIPCODE,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_Zipcode,\r\nG_ORDER.* from  G_ORDER join \r\nSite_Activities_Details\r\n on LINKID=cast(SECTION_ID as int)\r\n\t where LINKID in (select cast(SECTION_ID as int) from \r\n\t Site_Activities_Details \r\nwhere  (UPPER(section)='ORDER'  or UPPER(section)='POS_ORDER' or UPPER(section)='POS_ORDER_INVOICE'or UPPER(section)='POS_TRANS')  and (UPPER(action)='INSERT' or UPPER(action)='UPDATE') \r\n and status=1)", con);

            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            try
            {
                // The finally block closes the connection even when Fill throws, and the exception
                // still reaches the caller. The returned table is also left in the dtb field.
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
        /// The CTE sa keeps only activities whose section is ORDER, POS_ORDER, POS_ORDER_INVOICE or
        /// POS_TRANS, whose action is INSERT or UPDATE, and whose status is 1. UPPER makes these
        /// checks ignore case. Joining on sa returns one row per pending activity, so an order with
        /// two pending activities appears twice. Each row also carries ACT_ID and SECTION.
        /// </summary>
        public DataTable Fetch_POS_Order_Listing_To_Be_Updated()
        {
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // CUSTID comes from the first G_CONTAC row for the order's CONTID. With no contact row
            // it is NULL rather than 0, because ISNULL sits inside the subquery.
            cmd = new SqlCommand("with sa\r\n as (select ACT_ID,SECTION,cast(SECTION_ID as int) as SECTION_ID from \r\n\t Site_Activities_Details \r\nwhere (UPPER(section)='ORDER'  or UPPER(section)='POS_ORDER' or UPPER(section)='POS_ORDER_INVOICE'or UPPER(section)='POS_TRANS')  and (UPPER(action)='INSERT' or UPPER(action)='UPDATE') \r\n and status=1),\r\nct as (\r\nselect ACT_ID,SECTION,\r\n(select top 1 ISNULL(CUSTID,0) from G_CONTAC where G_CONTAC.CONTID=G_ORDER.CONTID) as CUSTID,\r\n(select top 1 ISNULL(STREET,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_Street,\r\n(select top 1 ISNULL(REGION,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_Region,\r\n(select top 1 ISNULL(CITY,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_City,\r\n(select top 1 ISNULL(ZIPCODE,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=1 and SOURCETYPE=1) as Dlv_Zipcode,\r\n(select top 1 ISNULL(STREET,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_Street,\r\n(select top 1 ISNULL(REGION,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_Region,\r\n\r\n(select top 1 ISNULL(CITY,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_City,\r\n(select top 1 ISNULL(ZIPCODE,'') from G_DELI where G_DELI.SOURCEID=G_ORDER.CONTID and ADRTYPE=2 and SOURCETYPE=1) as Inv_Zipcode,\r\nG_ORDER.* from  G_ORDER join \r\nsa\r\n on LINKID=SECTION_ID\r\n\t  \r\n )\r\n select * from ct", con);

            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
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
        /// Returns every G_ORDERL row for one order LINKID. Each row adds the product's
        /// Online_Reference and the line's VAT rate. A line whose vatcodeid matches no G_VATCODE
        /// row gets a NULL VATRATE. The int is written straight into the SQL text, so _linkid 42
        /// gives "where LINKID=42".
        /// </summary>
        public DataTable Fetch_Webshop_OrderL_Listing(int _linkid)
        {
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            cmd = new SqlCommand("select (select top 1 ISNULL(Online_Reference,'') from G_PROD where G_PROD.pk_prodid=g_orderl.FK_PRODUCT) as Online_Reference_Product,(select top 1 vatrate from g_vatcode where g_vatcode.vatcodeid=g_orderl.vatcodeid) as VATRATE,* from G_ORDERL where  LINKID=" + _linkid.ToString() + " ", con);

            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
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
        /// Returns the id of a VAT code whose rate equals _vatrate, or 0 when none does. When
        /// several codes share a rate, TOP 1 without ORDER BY may return any of them.
        /// </summary>
        public int Get_VatCodeId_On_Vatrate(decimal _vatrate)
        {
            int vatcodeid = 0;
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            cmd = new SqlCommand("select top 1 VATCODEID from G_VATCODE where VATRATE=@VATRATE", con);
            cmd.Parameters.AddWithValue("@VATRATE", _vatrate);
            
            try
            {
                // ExecuteScalar runs the query twice. With no matching row it returns null rather
                // than DBNull, so the else branch runs, and Convert.ToInt32(null) also gives 0.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    vatcodeid = 0;
                }
                else
                {
                    vatcodeid = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch
            {
                con.Close();
                con.Dispose();
                throw;
            }


            cmd.Dispose();
            con.Close();
            con.Dispose();
            return vatcodeid;
        }

        /// <summary>
        /// Reads a product's VAT code id. COALESCE over MAX always yields one non-null value, so an
        /// unknown product and a product with a null VATCODEID both return 0.
        /// </summary>
        public int Get_VatCodeId_On_Pk_Prodid(int _pk_prodid)
        {
            int vatcodeid = 0;
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            cmd = new SqlCommand("select COALESCE(MAX(isnull(VATCODEID,0)), 0) as VATCODEID from G_PROD where PK_PRODID=@PK_PRODID", con);
            cmd.Parameters.AddWithValue("@PK_PRODID", _pk_prodid);
            
            try
            {
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    vatcodeid = 0;
                }
                else
                {
                    vatcodeid = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch
            {
                con.Close();
                con.Dispose();
                throw;
            }


            cmd.Dispose();
            con.Close();
            con.Dispose();
            return vatcodeid;
        }

        public decimal Get_VatRate_On_VatcodeId(int _vatcodeid)
        {
            decimal vatrate = 0;

            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // MAX over no rows is null, so COALESCE makes an unknown VATCODEID return 25, and a
            // stored null VATRATE also reads as 25. An error is passed on to the caller.
            cmd = new SqlCommand("select top 1 COALESCE(MAX(isnull(VATRATE,25)), 25) as VATRATE from G_VATCODE where VATCODEID=@VATCODEID", con);
            cmd.Parameters.AddWithValue("@VATCODEID", _vatcodeid);
            
            try
            {
                // COALESCE in the query keeps the result non-null, so this 0 branch is not
                // reached. Callers get 25 for an unknown id.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    vatrate = 0;
                }
                else
                {
                    vatrate = Convert.ToDecimal(cmd.ExecuteScalar());
                }
            }
            catch
            {
                con.Close();
                con.Dispose();
                throw;
            }


            cmd.Dispose();
            con.Close();
            con.Dispose();
            return vatrate;
        }


        public int Check_Order_On_SO_OrderId(string _so_order_id)
        {
            int linkid = -1;
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                // COALESCE over MAX turns both "no matching order" and a null LINKID into -1, so
                // the query always yields one row; -1 therefore means the order id is not yet
                // known locally. An exception is passed on after the connection is closed.
                cmd = new SqlCommand("select  top 1   COALESCE(MAX(isnull(LINKID,-1)), -1)  as LINKID from G_ORDER where ORDERID = @ORDERID", con);
                // A null _so_order_id is sent as DBNull. ORDERID = NULL is never true in SQL, so
                // that case returns -1. When several orders share an ORDERID, MAX returns the
                // highest LINKID.
                cmd.Parameters.AddWithValue("@ORDERID", (object)_so_order_id ?? DBNull.Value);

                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    linkid = -1;
                }
                else
                {
                    linkid = Convert.ToInt32(cmd.ExecuteScalar());
                }

                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                con.Close();
                con.Dispose();
                throw;
            }


            return linkid;
        }


        /// <summary>
        /// Computes the next free order LINKID as the highest existing one plus 1. An empty G_ORDER
        /// gives 0 + 1 = 1, and a highest LINKID of 57 gives 58. Nothing is reserved: the value
        /// stays free only until some row with it is inserted.
        /// </summary>
        public int Get_Linkid_Order()
        {
            int linkid = 1;
            con = new SqlConnection(ConnectionString);

            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select isnull(max(LINKID),0) + 1 as LINKID from G_ORDER", con);


                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    linkid = 1;
                }
                else
                {
                    linkid = Convert.ToInt32(cmd.ExecuteScalar());
                }

                cmd.Dispose();
                con.Close();
                con.Dispose();

            }
            catch
            {
                // A failure is passed on, so that no id of an existing order is handed out.
                con.Close();
                con.Dispose();
                throw;
            }

            return linkid;

        }

    }
}
