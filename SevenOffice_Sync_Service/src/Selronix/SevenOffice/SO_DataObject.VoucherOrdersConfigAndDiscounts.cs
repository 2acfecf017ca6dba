/*
 * Builds end-of-day voucher data from tblOrderPayment and its related order, contact and VAT-code
 * tables. It also runs a few bulk updates and guarded inserts on product, discount and payment
 * rows, and creates and reads the XML config file that holds the connection string. Each data
 * method opens a new SqlConnection from ConnectionString, stores it and its command in the class's
 * shared con and cmd fields (and adp and dtb for table results), runs one statement, and closes
 * the connection before returning, so every call replaces whatever those fields held before. The
 * fetch methods narrow in steps: status types for an end-of-day count, then link ids or payment
 * rows per status type, then one order header per link id. The POS_Get_ methods return sums or a
 * note for the same filters. Most scalar methods turn a failure into the same 0, "" or -1 that an
 * empty result gives.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Xml;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Returns one row per distinct StatusType among the payment rows of the given end-of-day
        /// count. ISNULL turns a NULL count into 0, so passing 0 also picks rows that were never
        /// given a count. The connection is opened before the try, so a failure to open reaches the
        /// caller instead of returning an empty table.
        /// </summary>
        public DataTable Fetch_Orders_StatusType_For_Voucher(int end_of_the_day_count)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select distinct StatusType  from tblOrderPayment where ISNULL(EndOfTheDayCount,0)=@EndOfTheDayCount", con);
            cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
            try
            {
                adp = new SqlDataAdapter(cmd);
                dtb = new DataTable();
                // Fill leaves an already-open connection open, which is why the finally block
                // closes it explicitly.
                adp.Fill(dtb);
            }
            finally
            {
                cmd.Dispose();
                con.Close();
            }
            return dtb;
        }
        /// <summary>
        /// Returns the distinct link ids for one status type and end-of-day count, keeping only
        /// rows whose Advance is 0 or NULL. Rows with an advance are read through
        /// Fetch_Orders_Payment_For_Voucher_Conditional_StatusType_Advance, which uses the opposite
        /// Advance filter. As in the status-type fetch, a NULL EndOfTheDayCount matches a count of
        /// 0.
        /// </summary>
        public DataTable Fetch_Orders_LinkId_For_Voucher_Conditional_StatusType_Without_Advance(int status_type, int end_of_the_day_count)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select distinct linkid  from tblOrderPayment where ISNULL(EndOfTheDayCount,0)=@EndOfTheDayCount and  statustype=@StatusType and ISNULL(Advance,0)=0", con);
            cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
            cmd.Parameters.AddWithValue("@StatusType", status_type);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            return dtb;
        }
        /// <summary>
        /// Returns at most one G_ORDER row for the link id, with INVOICEID and CONTID defaulting to
        /// 0 and CONTNAME to ''. CUSTID and Contac_Online_Reference come from correlated subqueries
        /// on G_CONTAC by CONTID, so they arrive as DBNull in the table when no contact matches. If
        /// no order has the link id, the table has columns but no rows.
        /// </summary>
        public DataTable Fetch_Orders_Listing_Voucher_Conditional_Linkid(int linkid)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1 LINKID,ISNULL(INVOICEID,0) as INVOICEID,ISNULL(CONTID,0) as CONTID,ISNULL(CONTNAME,'') as CONTNAME," +
                 "(select top 1 CUSTID from G_CONTAC where G_CONTAC.CONTID=G_ORDER.CONTID) as  CUSTID," +
                 "(select top 1 Online_Reference from G_CONTAC where G_CONTAC.CONTID=G_ORDER.CONTID) as  Contac_Online_Reference from G_ORDER where linkid=@LINKID", con);
            cmd.Parameters.AddWithValue("@LINKID", linkid);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            return dtb;
        }
        /// <summary>
        /// Returns the Note of the first matching payment row, or "" when nothing matches, the note
        /// is NULL, or anything throws. With payment_typ 0 it filters by status type, count and
        /// account; with 5 it filters by account and count among rows with non-positive
        /// salesamount. For any other payment_typ the command has no text or connection, so
        /// ExecuteScalar throws and the catch returns "".
        /// </summary>
        public string POS_Get_Order_Payment_Note_OTH(int linkid, int status_type, int end_of_the_day_count, int payment_typ, string acc_no)
        {
            ex_stat = 0;
            string _return_value = "";
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                if (payment_typ == 0)
                {
                    cmd = new SqlCommand("select top 1 isnull(Note,'') as [Note] from tblOrderPayment where  StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount and accno=@AccNo", con);
                    // acc_no must parse as an int: a non-numeric string throws FormatException
                    // here, inside the try, so the method returns "".
                    cmd.Parameters.AddWithValue("@AccNo", Convert.ToInt32(acc_no));
                }
                else if (payment_typ == 5)
                {
                    cmd = new SqlCommand("select top 1 isnull(Note,'') as [Note] from tblOrderPayment where accno=@AccNo and EndOfTheDayCount=@EndOfTheDayCount and salesamount<=0", con);
                    cmd.Parameters.AddWithValue("@AccNo", Convert.ToInt32(acc_no));
                }
                // Both parameters are added after the branch so that they attach to whichever
                // command it built.
                cmd.Parameters.AddWithValue("@StatusType", status_type);
                cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
                // ExecuteScalar gives null when no row matches and DBNull when the selected value
                // is NULL. Convert.IsDBNull(null) is false, but Convert.ToString(null) yields "",
                // so both cases end as "". The command is executed a second time to read the
                // value.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    _return_value = "";
                }
                else
                {
                    _return_value = Convert.ToString(cmd.ExecuteScalar());
                }
            }
            catch
            {
                _return_value = "";
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return _return_value;
        }
        /// <summary>
        /// Sums CURR_SUM_B over every G_ORDER row with this link id, treating NULL amounts as 0.
        /// For example, lines of 100, NULL and 50 give 150. With no rows, SUM returns NULL, which
        /// becomes 0, as does any exception.
        /// </summary>
        public double POS_Get_Total_Sales_Order_Payment_On_LinkId(int linkid)
        {
            ex_stat = 0;
            double _return_value = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                cmd.CommandText = "select top 1 sum(isnull(CURR_SUM_B,0)) as [salesamount] from G_ORDER where LINKID=@LINKID";
                cmd.Connection = con;
                cmd.Parameters.AddWithValue("@LINKID", linkid);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    _return_value = 0;
                }
                else
                {
                    _return_value = Convert.ToDouble(cmd.ExecuteScalar());
                }
            }
            catch
            {
                _return_value = 0;
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return _return_value;
        }
        /// <summary>
        /// Returns one total for a status type and end-of-day count, with payment_typ choosing the
        /// column. 0 gives salesamount for status 0 or 1, or cash+card+Giftcard for status 2 or 3.
        /// 1 gives card, 2 gives credit_card, 3 gives cash less tips, and 4 gives Giftcard. 5 gives
        /// cash on this account's rows with non-positive sales. 6 gives salesamount less Advance
        /// for status 0 or 1, otherwise cash+card+Giftcard. 7 gives Advance for one link id, 8
        /// gives Advance for the whole status, and 9 gives the Vipps column. Any other combination
        /// leaves cmd without text, so execution throws and 0 is returned.
        /// </summary>
        public double POS_Get_Order_Payment_OTH(int linkid, int status_type, int end_of_the_day_count, int payment_typ, string acc_no)
        {
            ex_stat = 0;
            double _return_value = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                if (payment_typ == 0)
                {
                    if (status_type == 0 || status_type == 1)
                    {
                        // For status 0 or 1 the sales column is the total. For example, two rows
                        // of 200 and 150 give 350.
                        cmd = new SqlCommand("select top 1 sum(isnull(salesamount,0)) as [salesamount]  from tblOrderPayment where    StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    }
                    else if (status_type == 2)
                    {
                        // For status 2 and 3 the total is rebuilt from the tender columns. Each
                        // SUM is NULL when no rows match, and the whole sum is then NULL, which
                        // ends as 0.
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    }
                    else if (status_type == 3)
                    {
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))  ) as [salesamount] from tblOrderPayment where    StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    }
                }
                else if (payment_typ == 1)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(card,0)) as [card] from tblOrderPayment where  StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 2)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(credit_card,0)) as [credit_card] from tblOrderPayment where  StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 3)
                {
                    // Tips are taken out of the cash total. For example, cash of 500 and 300 with
                    // tips of 20 and 0 gives 800 − 20 = 780.
                    cmd = new SqlCommand("select top 1 (sum(isnull(cash,0)) - sum(isnull(tipamount,0))) as [cash] from tblOrderPayment where  StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 4)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Giftcard,0)) as [Giftcard] from tblOrderPayment where  StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 5)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(cash,0)) as [cash] from tblOrderPayment where  accno=@AccNo and salesamount<=0 and StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    // A non-numeric acc_no throws inside the try, so this branch then returns 0.
                    cmd.Parameters.AddWithValue("@AccNo", Convert.ToInt32(acc_no));
                }
                else if (payment_typ == 6)
                {
                    if (status_type == 0 || status_type == 1)
                    {
                        // Advance is subtracted from sales. For example, sales of 1000 with an
                        // advance of 250 gives 750.
                        cmd = new SqlCommand("select top 1 (sum(isnull(salesamount,0))-sum(isnull(Advance,0))) as [salesamount] from tblOrderPayment where   StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    }
                    else if (status_type == 2)
                    {
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    }
                    else if (status_type == 3)
                    {
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                    }

                }
                else if (payment_typ == 7)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where  linkid=@LINKID and StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 8)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where   StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 9)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Vipps,0)) as [Vipps] from tblOrderPayment where   StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                cmd.Parameters.AddWithValue("@StatusType", status_type);
                cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
                // All three parameters are attached to whichever command was built, including
                // queries whose text does not reference @LINKID.
                cmd.Parameters.AddWithValue("@LINKID", linkid);
                
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    _return_value = 0;
                }
                else
                {
                    _return_value = Convert.ToDouble(cmd.ExecuteScalar());
                }
            }
            catch
            {
                _return_value = 0;
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return _return_value;
        }
        /// <summary>
        /// Returns the individual payment rows for a status type and end-of-day count that carry a
        /// nonzero advance, with amount columns defaulted to 0 and Note to ''. Here
        /// EndOfTheDayCount is compared directly, so rows with a NULL count never match, unlike the
        /// ISNULL comparison in the link-id fetch.
        /// </summary>
        public DataTable Fetch_Orders_Payment_For_Voucher_Conditional_StatusType_Advance(int status_type, int end_of_the_day_count)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // The subquery takes the contid of the payment row's own order.
            cmd = new SqlCommand("select  OPID,linkid,orderid,(select top 1 contid from g_order o where o.linkid=tblOrderPayment.linkid) as contid,accno,ISNULL(Note,'') as Note,ISNULL(salesamount,0) as salesamount,ISNULL(cash,0) as cash,ISNULL(card,0) as card ,ISNULL(Giftcard,0) as Giftcard,ISNULL(Advance,0) as Advance,ISNULL(credit_card,0) as credit_card from tblOrderPayment where StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount and ISNULL(Advance,0) !=0", con);
            cmd.Parameters.AddWithValue("@StatusType", status_type);
            cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            return dtb;
        }

        /// <summary>
        /// Returns every payment row for a status type and end-of-day count, with no Advance
        /// filter, so advance rows are included too. Amounts default to 0 and Note to ''. This
        /// result carries the Vipps column but not linkid, orderid or contid.
        /// </summary>
        public DataTable Fetch_Orders_Payment_For_Voucher_Conditional_StatusType(int status_type, int end_of_the_day_count)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            
            cmd = new SqlCommand("select  OPID,accno,ISNULL(Note,'') as Note,ISNULL(salesamount,0) as salesamount,ISNULL(cash,0) as cash,ISNULL(card,0) as card ,ISNULL(Giftcard,0) as Giftcard,ISNULL(Advance,0) as Advance,ISNULL(credit_card,0) as credit_card,ISNULL(Vipps,0) as Vipps from tblOrderPayment where StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
            cmd.Parameters.AddWithValue("@StatusType", status_type);
            cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            return dtb;
        }
        /// <summary>
        /// Returns the accno of whichever matching row the server yields first (there is no ORDER
        /// BY), with NULL mapped to 0. No match gives a null scalar, which Convert.ToInt32 turns
        /// into 0, and any exception also returns 0. So 0 stands for no account as well as for
        /// failure.
        /// </summary>
        public int Get_Order_payment_AccNo(int status_type, int end_of_the_day_count)
        {
            int _acc_rtn_value;
            try
            {
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                cmd = new SqlCommand("select top 1 ISNULL(NULLIF(accno,0),0) as accno  from tblOrderPayment where StatusType=@StatusType and EndOfTheDayCount=@EndOfTheDayCount", con);
                cmd.Parameters.AddWithValue("@StatusType", status_type);
                cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
                _acc_rtn_value = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.Dispose();
            }
            catch (Exception)
            {
                _acc_rtn_value = 0;
            }
            finally
            {
                con.Close();
                con.Dispose();
            }

            return _acc_rtn_value;
        }
        /// <summary>
        /// Returns the highest VATCODEID whose Online_Reference equals the given id, or -1 when
        /// none does. MAX over no rows is NULL, which COALESCE replaces with -1. For example,
        /// matches with ids 5 and 12 give 12. There is no catch, so SQL errors reach the caller
        /// after cleanup.
        /// </summary>
        public int Check_Vatcode_Conditional_On_Oth_VatcodeId(string _oth_vatcode_id)
        {
            int _VATCODEID = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(VATCODEID,-1)), -1)  as VATCODEID   from G_VATCODE where Online_Reference=@Online_Reference", con);
            cmd.Parameters.AddWithValue("@Online_Reference", _oth_vatcode_id);
            try
            {
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    _VATCODEID = -1;
                }
                else
                {
                    _VATCODEID = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return _VATCODEID;
        }
        /// <summary>
        /// Makes sure the config file exists, creating the default one if needed, then parses it.
        /// Only FileNotFoundException is caught; it is logged and an empty XmlDocument is returned,
        /// on which later node lookups find nothing. Other errors, such as malformed XML,
        /// propagate.
        /// </summary>
        public XmlDocument LoadConfigDocument()
        {
            CheckConfigFile(GetConfigFilePath());
            XmlDocument doc = null;
            try
            {
                doc = new XmlDocument();
                doc.Load(GetConfigFilePath());

                return doc;
            }
            catch (System.IO.FileNotFoundException e)
            {
                errhndlr_obj = new SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Error in reading config file : " + e.Message + "\n");
                doc = new XmlDocument();
            }
            return doc;
        }
        /// <summary>
        /// Builds the config file path under the 32-bit Program Files folder when the
        /// PROGRAMFILES(X86) variable is set, and otherwise under the standard Program Files
        /// folder. The application subfolder is created on demand, so the returned directory always
        /// exists before CheckConfigFile writes to it.
        /// </summary>
        public static string GetConfigFilePath()
        {
            string folderPath =
                Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            folderPath += @"\Selronix Consulting\Selronix SevenOffice Synchronization";
            if (!System.IO.Directory.Exists(folderPath))
            {
                System.IO.Directory.CreateDirectory(folderPath);
            }

            folderPath += "\\"; // Add directory separator;
            return folderPath + "app.config.xml";
        }

        /// <summary>
        /// Returns the connectionString attribute of the add element named constr_online, or ""
        /// when it is absent. The result is also kept in the shared conf_val field. The key must
        /// match the name that CheckConfigFile writes.
        /// </summary>
        public string Get_ConnectionString()
        {

            string connKey = "constr_online";

            XmlNode connNode
                = LoadConfigDocument().SelectSingleNode("//connectionStrings");

            // When connectionStrings is missing, conf_val is cleared, but execution continues. The
            // SelectSingleNode call on the null node then throws, and the catch logs the error and
            // returns "".
            if (connNode == null)
            {
                conf_val = "";
            }
            try
            {
                // An XPath starting with // searches the whole document rather than only under
                // connNode. Elements in appSettings use key rather than name, so they never match.
                XmlElement targetNode
                      = (XmlElement)connNode.SelectSingleNode
                        (string.Format("//add[@name='{0}']", connKey));

                if (targetNode != null)
                {
                    conf_val = targetNode.GetAttribute("connectionString");
                }
                else
                {
                    conf_val = "";
                }
                return conf_val;
            }
            catch (Exception ex)
            {
                conf_val = "";
                errhndlr_obj = new SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Feil ved henting av tilkoblingsstreng : " + ex.Message + "\n");
                return conf_val;

            }
        }
        /// <summary>
        /// Writes a default config only when no file exists at the path. An existing file is left
        /// as it is, even if it lacks expected entries. The file has a configuration root with an
        /// empty configSections, one connection string named constr_online, and appSettings holding
        /// four keys with empty values.
        /// </summary>
        public static void CheckConfigFile(string filepth)
        {
            if (!File.Exists(filepth))
            {
                XmlTextWriter writer = new XmlTextWriter(filepth, System.Text.Encoding.UTF8);
                // Passing true writes standalone="yes" in the XML declaration.
                writer.WriteStartDocument(true);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.WriteStartElement("configuration");                  // root
                // start config sections
                writer.WriteStartElement("configSections");                 // configSections start node
                writer.WriteEndElement();                                   // configSections end node
                                                                            // start connection strings block
                writer.WriteStartElement("connectionStrings");                  // connectionStrings start node
                writer.WriteStartElement("add");                                 // add 1 tag start node
                writer.WriteAttributeString("name", "constr_online");            // set attribute name
                writer.WriteAttributeString("connectionString", "Data Source=; User Id=selronix; Password=YOUR_PASSWORD; Initial Catalog=;Max Pool Size=500; Min Pool Size=10");       // set attribute connectionString
                writer.WriteAttributeString("providerName", "System.Data.SqlClient"); // set attribute providerName
                writer.WriteEndElement();                                       // add 1 tag end node
                writer.WriteEndElement();                                   // connectionStrings end node
                // start appSetting block
                writer.WriteStartElement("appSettings");
                writer.WriteStartElement("add");
                writer.WriteAttributeString("key", "ApplicationId");
                writer.WriteAttributeString("value", "");
                writer.WriteEndElement();                                       
                writer.WriteStartElement("add");
                writer.WriteAttributeString("key", "Username");
                writer.WriteAttributeString("value", "");
                writer.WriteEndElement();

                writer.WriteStartElement("add");
                writer.WriteAttributeString("key", "Password");
                writer.WriteAttributeString("value", "");
                writer.WriteEndElement();

                writer.WriteStartElement("add");
                writer.WriteAttributeString("key", "IdentityId");
                writer.WriteAttributeString("value", "");
                writer.WriteEndElement();

                // This closes appSettings; the next call closes the configuration root.
                writer.WriteEndElement();
                writer.WriteEndElement();                                       // configuration end node
                writer.WriteEndDocument();
                // Close flushes the buffered XML and releases the file, so LoadConfigDocument can
                // read it right after.
                writer.Close();
            }
        }
        /// <summary>
        /// Returns one total for a link id within an end-of-day count, with its own payment_typ
        /// mapping. 0 gives salesamount, 1 card, 2 credit_card, 3 cash (tips are not subtracted
        /// here), 4 Giftcard, 5 cash on this account's non-positive sales rows, 6 the Vipps column,
        /// 7 Advance, and 8 the sum of all six tender and advance columns. No match or any
        /// exception returns 0.
        /// </summary>
        public double POS_Get_Order_Payment_Oth_LinkId(int linkid, int status_type, int end_of_the_day_count, int payment_typ, string acc_no)
        {
            ex_stat = 0;
            double _return_value = 0;
            try
            {
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                if (payment_typ == 0)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(salesamount,0)) as [salesamount] from tblOrderPayment where linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 1)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(card,0)) as [card] from tblOrderPayment where linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 2)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(credit_card,0)) as [credit_card] from tblOrderPayment where linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 3)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(cash,0))  as [cash] from tblOrderPayment where linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 4)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Giftcard,0)) as [Giftcard] from tblOrderPayment where linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 5)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(cash,0)) as [cash] from tblOrderPayment where accno=@AccNo and salesamount<=0 and linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                    cmd.Parameters.AddWithValue("@AccNo", Convert.ToInt32(acc_no));
                }
                else if (payment_typ == 6)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Vipps,0)) as [Vipps] from tblOrderPayment where  linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 7)
                {
                    cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where  linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                else if (payment_typ == 8)
                {
                    // Each column is summed separately and then added. For example, card 100, cash
                    // 50 and Advance 20 give 170. If no rows match, every SUM is NULL and the
                    // result becomes 0.
                    cmd = new SqlCommand("select top 1 (sum(isnull(card,0))+sum(isnull(credit_card,0))+sum(isnull(cash,0))+sum(isnull(Giftcard,0))+sum(isnull(Vipps,0))+sum(isnull(Advance,0))) as [Total_All_Amount] from tblOrderPayment where  linkid=@LINKID and EndOfTheDayCount=@EndOfTheDayCount", con);
                }
                cmd.Parameters.AddWithValue("@LINKID", linkid);
                cmd.Parameters.AddWithValue("@EndOfTheDayCount", end_of_the_day_count);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    _return_value = 0;
                }
                else
                {
                    _return_value = Convert.ToDouble(cmd.ExecuteScalar());
                }
                cmd.Dispose();
            }
            catch
            {
                _return_value = 0;
            }
            finally
            {
                con.Close();
                con.Dispose();
            }
            return _return_value;
        }
        /// <summary>
        /// Sets DATA21B to NULL on every G_PROD row where it is 0 and returns the number of rows
        /// changed, or -1 on error. Rows that are already NULL do not match DATA21B=0, so running
        /// it again returns 0.
        /// </summary>
        public int Update_Product_SUBGROUP()
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                cmd.CommandText = "UPDATE  G_PROD set DATA21B=@DATA21B where DATA21B=0";
                cmd.Parameters.AddWithValue("@DATA21B", DBNull.Value);
                cmd.Connection = con;
                ex_stat = cmd.ExecuteNonQuery();
            }
            catch
            {
                ex_stat = -1;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
            return ex_stat;
        }
        /// <summary>
        /// Rewrites VATCODEID 374 to 3 on every G_PROD row that has it. It returns the number of
        /// rows changed (0 on a repeat run) or -1 on error.
        /// </summary>
        public int Update_Product_VATCODE()
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                cmd.CommandText = "UPDATE  G_PROD set VATCODEID=@VATCODEID where VATCODEID=374";
                cmd.Parameters.AddWithValue("@VATCODEID", 3);
                cmd.Connection = con;
                ex_stat = cmd.ExecuteNonQuery();
            }
            catch
            {
                ex_stat = -1;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
            return ex_stat;
        }
        /// <summary>
        /// Inserts one G_DISC row unless a row with the same DATA21 and TYPE already exists. A
        /// second call with that pair is skipped even if PK_DISCID, CONTID or DISC differ.
        /// VALUETYPE is fixed at 1 and FROMQTY and PRICE at 0, while product, expiry, timestamp and
        /// deleted status are NULL. A skipped duplicate and a failure both return -1.
        /// </summary>
        public int Insert_Discount_Entry(int _PK_DISCID, int _DATA12, decimal _DISC, int _CONTID, int _DISC_TYPE, int _DISC_DATA21)
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            cmd.Connection = con;
            try
            {
                cmd.CommandText = @"
IF NOT EXISTS (SELECT * FROM G_DISC WHERE DATA21 = @DISC_DATA21 and TYPE=@DISC_TYPE)
BEGIN


INSERT INTO G_DISC([PK_DISCID]
      ,[VALUETYPE]
      ,[FK_PRODUCT]
      ,[PRODID]
      ,[DATA12]
      ,[DISC]
      ,[FROMQTY]
      ,[PRICE]
      ,[EXPIRES]
      ,[TIMESTAMP]
      ,[DeletedStatus]
      ,[SynDatetime]
      ,[CONTID]
      ,[TYPE]
      ,[DATA21]) VALUES(@PK_DISCID,@VALUETYPE,
@DISC_FK_PRODUCT,@DISC_PRODID,@DATA12,
@DISC,@FROMQTY,@PRICE,@EXPIRES,@TIMESTAMP3,
@DeletedStatus3,@SynDatetime3,@CONTID,@DISC_TYPE,@DISC_DATA21)
END
";
                cmd.Parameters.AddWithValue("@PK_DISCID", _PK_DISCID);
                cmd.Parameters.AddWithValue("@VALUETYPE", 1);
                cmd.Parameters.AddWithValue("@DISC_FK_PRODUCT", DBNull.Value);
                cmd.Parameters.AddWithValue("@DISC_PRODID", DBNull.Value);
                cmd.Parameters.AddWithValue("@DATA12", _DATA12);
                cmd.Parameters.AddWithValue("@DISC", _DISC);
                cmd.Parameters.AddWithValue("@FROMQTY", 0);
                // The m suffix makes the parameter a decimal, so PRICE is sent as a decimal value
                // rather than a double.
                cmd.Parameters.AddWithValue("@PRICE", 0.0m);
                cmd.Parameters.AddWithValue("@EXPIRES", DBNull.Value);
                cmd.Parameters.AddWithValue("@TIMESTAMP3", DBNull.Value);
                cmd.Parameters.AddWithValue("@DeletedStatus3", DBNull.Value);
                // SynDatetime records local server-process time at the moment of insert.
                cmd.Parameters.AddWithValue("@SynDatetime3", DateTime.Now);
                cmd.Parameters.AddWithValue("@CONTID", _CONTID);
                cmd.Parameters.AddWithValue("@DISC_TYPE", _DISC_TYPE);
                cmd.Parameters.AddWithValue("@DISC_DATA21", _DISC_DATA21);
                cmd.CommandType = CommandType.Text;
                // 1 when the row is inserted, and -1 under SQL Server's default row counting when
                // the IF NOT EXISTS guard skips the insert.
                ex_stat = cmd.ExecuteNonQuery();

            }
            catch
            {
                ex_stat = -1;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
            return ex_stat;
        }
        /// <summary>
        /// Returns DATA12 of the first G_CONTAC row whose Online_Customer_Number equals the
        /// argument. No match, a NULL value and any exception all give 0, because
        /// Convert.ToInt32(null) is 0.
        /// </summary>
        public int Get_Contac_Category(int _SO_CONTID)
        {
            int _return_value = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            cmd.Connection = con;
            try
            {
                cmd.CommandText = "select top 1 ISNULL(NULLIF(DATA12,0),0) as DATA12  from G_CONTAC where Online_Customer_Number=@Online_Customer_Number";
                cmd.Parameters.AddWithValue("@Online_Customer_Number", _SO_CONTID);
                _return_value = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch
            {
                _return_value = 0;
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return _return_value;
        }
        /// <summary>
        /// Returns CONTID of the first G_CONTAC row whose Online_Customer_Number equals the
        /// argument, using the same fallbacks. A result of 0 means no usable contact was found.
        /// </summary>
        public int Get_Contac_CONTID(int _SO_CONTID)
        {
            int _return_value = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            cmd.Connection = con;
            try
            {
                cmd.CommandText = "select top 1 ISNULL(NULLIF(CONTID,0),0) as CONTID  from G_CONTAC where Online_Customer_Number=@Online_Customer_Number";
                cmd.Parameters.AddWithValue("@Online_Customer_Number", _SO_CONTID);
                _return_value = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch
            {
                _return_value = 0;
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return _return_value;
        }
        /// <summary>
        /// Stamps every payment row of the end-of-day count with the voucher id as trans_id, inside
        /// a transaction. It returns the number of rows updated, or -1 after rolling back on any
        /// error. For example, id "1042" with count 7 sets trans_id to 1042 on all rows whose count
        /// is 7. Rows with a NULL count never match.
        /// </summary>
        public int Update_Order_Online_Voucher(int _end_of_the_day, string _Online_Voucher_Id)
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                trans = con.BeginTransaction();
                cmd.CommandText = @"
UPDATE tblOrderPayment set trans_id=@trans_id where EndOfTheDayCount=@EndOfTheDayCount";
                cmd.Connection = con;
                cmd.Transaction = trans;
                // The voucher id is parsed after BeginTransaction, so a non-numeric id throws
                // here, inside the try, and leads to the rollback path.
                cmd.Parameters.AddWithValue("@trans_id", Convert.ToInt32(_Online_Voucher_Id));
                cmd.Parameters.AddWithValue("@EndOfTheDayCount", _end_of_the_day);
                ex_stat = cmd.ExecuteNonQuery();
                trans.Commit();
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
            catch
            {
                trans.Rollback();
                ex_stat = -1;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
            return ex_stat;
        }
    }
}
