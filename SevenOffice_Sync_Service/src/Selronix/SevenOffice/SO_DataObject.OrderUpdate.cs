/*
 * Writes orders and their lines into SQL Server order tables through ADO.NET, using the
 * connection, command, transaction and status members that each method reassigns. Because con,
 * cmd, trans and ex_stat are members rather than locals, every call overwrites them, so two calls
 * running at once on the same object would share them. Update_Order_Conditional works inside one
 * transaction: it rewrites an order header, clears the order's line receipts when no payment
 * exists, upserts each given line and then renumbers all lines, and it either commits all of this
 * or rolls it all back. Insert_G_ORDER_Old adds a header whose contact name and money totals are
 * read by subqueries from the contact table and from lines already stored under the same LINKID,
 * so those lines must be written first. Delete_Order_Receipt removes receipt rows whose ReceiptID
 * is 0. Results come back as row counts, with -1 for a caught failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using SO.Class;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Returns the rows affected by the last order-line upsert, or -1 when a step throws. With
        /// an empty lst_ordl the work still commits, but the result stays -1 because the header
        /// update's own row count is not kept. Lines are only inserted or updated, never deleted,
        /// so stored lines that are missing from lst_ordl remain in the order.
        /// </summary>
        public int Update_Order_Conditional(int _linkid, int _contid, string _contname, string posadr, string dlvadr,  string refr, decimal _CURR_SUM_N, decimal _CURR_DISCOUNT, decimal _CURR_VAT, decimal _CURR_SUM_B, string _Online_Order_Number, string _Online_Reference,  List<OrderLine> lst_ordl)
        {
            // Set first so that any early exit reports failure.
            ex_stat = -1;
            try
            {

                cmd = new SqlCommand();
                con = new SqlConnection(ConnectionString);
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                // The header, receipt, line and renumbering commands all enlist in this one
                // transaction, so a failure in any of them undoes the earlier ones through the
                // rollback in the inner catch.
                trans = con.BeginTransaction();
                try
                {
                    #region G_ORDER
                    ex_stat = -1;
                    cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    // Columns not listed here, such as STATUSID, the dates and the flags, keep
                    // their stored values. If no row has this LINKID, the update touches nothing
                    // and the method still goes on to write the lines.
                    cmd.CommandText = "UPDATE G_ORDER SET \r\n" +
                          "CONTID=@CONTID,\r\n" +
                          "CONTNAME=@CONTNAME,\r\n" +

                          "ADRINVOICE=@ADRINVOICE,\r\n" +
                          "ADRDELIV=@ADRDELIV,\r\n" +


                          "CURR_SUM_N=@CURR_SUM_N,\r\n" +
                          "CURR_DISCOUNT=@CURR_DISCOUNT,\r\n" +
                          "CURR_VAT=@CURR_VAT,\r\n" +


                          "CURR_SUM_B=@CURR_SUM_B,\r\n" +

                          "REFERENCE=@REFERENCE," +
                          "Online_Order_Number=@Online_Order_Number,"+
                          "Online_Reference=@Online_Reference where LINKID=@LINKID";

                  
                    // Size does not limit fixed-size Int or Decimal values. For the VarChar
                    // parameters, -1 means unlimited length, while 60 and 50 cut longer text to
                    // that length.
                    SqlParameter p1 = new SqlParameter("@LINKID", SqlDbType.Int, 9);
                    p1.Value = _linkid;
                    cmd.Parameters.Add(p1);

                    SqlParameter p2 = new SqlParameter("@CONTID", SqlDbType.Int, 9);
                    p2.Value = _contid;
                    cmd.Parameters.Add(p2);

                    SqlParameter p5 = new SqlParameter("@CONTNAME", SqlDbType.VarChar, 60);
                    p5.Value = _contname;
                    cmd.Parameters.Add(p5);

                    SqlParameter p6 = new SqlParameter("@ADRINVOICE", SqlDbType.VarChar, -1);
                    p6.Value = posadr;
                    cmd.Parameters.Add(p6);

                    SqlParameter p7 = new SqlParameter("@ADRDELIV", SqlDbType.VarChar, -1);
                    p7.Value = dlvadr;
                    cmd.Parameters.Add(p7);

                    SqlParameter p13 = new SqlParameter("@CURR_DISCOUNT", SqlDbType.Decimal, 8);
                    p13.Value = _CURR_DISCOUNT;
                    cmd.Parameters.Add(p13);

                    SqlParameter p14 = new SqlParameter("@CURR_SUM_N", SqlDbType.Decimal, 8);
                    p14.Value = _CURR_SUM_N;
                    cmd.Parameters.Add(p14);

                    SqlParameter p15 = new SqlParameter("@CURR_VAT", SqlDbType.Decimal, 8);
                    p15.Value = _CURR_VAT;
                    cmd.Parameters.Add(p15);

                    SqlParameter p16 = new SqlParameter("@CURR_SUM_B", SqlDbType.Decimal, 8);
                    p16.Value = _CURR_SUM_B;
                    cmd.Parameters.Add(p16);
                    
                    SqlParameter p17 = new SqlParameter("@REFERENCE", SqlDbType.VarChar, 50);
                    p17.Value = refr;
                    cmd.Parameters.Add(p17);

                    SqlParameter p105 = new SqlParameter("@Online_Order_Number", SqlDbType.VarChar, 50);
                    // An empty order number falls back to the online reference. Example: order
                    // number "" and reference "R1" store "R1" in both Online_Order_Number and
                    // Online_Reference. If both are empty, Online_Order_Number gets an empty
                    // string while Online_Reference gets NULL.
                    if (_Online_Order_Number == "")
                    {

                        p105.Value = _Online_Reference;
                    }
                    else
                    {
                        p105.Value = _Online_Order_Number;
                    }
                                        cmd.Parameters.Add(p105);

                    SqlParameter p106 = new SqlParameter("@Online_Reference", SqlDbType.VarChar, 50);
                    // Only an exact empty string becomes NULL; a reference made only of whitespace
                    // is stored as given.
                    if(_Online_Reference=="")
                    {
                        p106.Value = DBNull.Value;
                    }
                    else
                    {
                        p106.Value = _Online_Reference;
                    }
                    cmd.Parameters.Add(p106);


                    cmd.CommandType = CommandType.Text;
                    
                    // The header row count is not kept, so ex_stat stays -1 until a line command
                    // runs.
                    cmd.ExecuteNonQuery();

                    #endregion

                    #region Delete order receipt


                    cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    // Removes all receipt lines of the order, whatever their ReceiptID, but only
                    // while tblOrderPayment holds no row with the same LINKID; once any payment
                    // exists, the receipt lines are kept. The order-level G_ORDER_RECEIPT table is
                    // not touched here, unlike in Delete_Order_Receipt.
                    cmd.CommandText = @"
 
                    DELETE from  G_ORDERL_RECEIPT  where LINKID=@OL_LINKID and  (select   count(*)   from tblOrderPayment where LINKID=@OL_LINKID)=0

                    ";
                    
                    SqlParameter p107 = new SqlParameter("@OL_LINKID", SqlDbType.Int, 9);
                    p107.Value = _linkid;
                    cmd.Parameters.Add(p107);
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                    #endregion

                    #region Order Line
                    // Each line runs as its own batch, and the IF NOT EXISTS chooses between
                    // insert and update, so sending the same lines again updates them instead of
                    // adding duplicates. The lookup treats the incoming LINKEDLINE as either a
                    // stored LINKEDLINE or a stored LINEID: an incoming 7 matches a row with
                    // LINKEDLINE 7 or with LINEID 7.
                    foreach (OrderLine ol1 in lst_ordl)
                    {

                        cmd = new SqlCommand();
                        cmd.Connection = con;
                        cmd.Transaction = trans;
                        // The UPDATE branch matches the line the same way as the existence check,
                        // by LINKEDLINE or LINEID within the order, so a line found through LINEID
                        // alone is updated and lines of other orders are left alone.
                        cmd.CommandText = @"

IF NOT EXISTS (SELECT 1 FROM G_ORDERL WHERE ((LINKEDLINE = @LINKEDLINE) or (LINEID=@LINKEDLINE)) and LINKID=@ORDL_LINKID)
BEGIN
INSERT INTO G_ORDERL([LINEID]
      ,[LINKID]
      ,[LINENUMBER]
      ,[QTYORDER]
      ,[DISCOUNT]
      ,[FK_PRODUCT]
      ,[PRODID]
      ,[PRODDESC]
      ,[CURR_PRICE]
      ,[CURR_DISCOUNT]
      ,[CURR_VAT]
      ,[CURR_PRODTAX]
      ,[CURR_SUM]
      ,[SUM_B]
      ,[DATEDELIV]
      ,[UPDATEDATETIME]
      ,[PictureId]
      ,[TIMESTAMP]
      ,[QTYSTORE]
      ,[QTYINV]
      ,[VATCODEID],[LINETYPE],[PRODMEMO],[LINKEDLINE]) VALUES(@LINEID,@ORDL_LINKID,@LINENUMBER,@QTYORDER,@DISCOUNT,@FK_PRODUCT,@PRODID,@PRODDESC,@CURR_PRICE,@ORDL_CURR_DISCOUNT,@ORDL_CURR_VAT,@CURR_PRODTAX,@CURR_SUM,@SUM_B,@DATEDELIV,@ORDL_UPDATEDATETIME,@PictureId,@ORDL_TIMESTAMP,@QTYSTORE,@QTYINV,@VATCODEID,@LINETYPE,@PRODMEMO,@LINKEDLINE)




END
ELSE
BEGIN

UPDATE G_ORDERL SET 
       [LINENUMBER]=@LINENUMBER
      ,[QTYORDER]=@QTYORDER
      ,[DISCOUNT]=@DISCOUNT
      ,[FK_PRODUCT]=@FK_PRODUCT
      ,[PRODID]=@PRODID
      ,[PRODDESC]=@PRODDESC
      ,[CURR_PRICE]=@CURR_PRICE
      ,[CURR_DISCOUNT]=@ORDL_CURR_DISCOUNT
      ,[CURR_VAT]=@ORDL_CURR_VAT   
      ,[CURR_SUM]=@CURR_SUM
      ,[SUM_B]=@SUM_B  
      ,[UPDATEDATETIME]=@ORDL_UPDATEDATETIME
      ,[QTYSTORE]=@QTYSTORE
      ,[QTYINV]=@QTYINV
      ,[VATCODEID]=@VATCODEID
      ,[LINETYPE]=@LINETYPE
      ,[PRODMEMO]=@PRODMEMO
       WHERE ((LINKEDLINE = @LINKEDLINE) or (LINEID=@LINKEDLINE)) and LINKID=@ORDL_LINKID
END
";



                        SqlParameter p31 = new SqlParameter("@LINEID", SqlDbType.Int, 9);
                        p31.Value = ol1.LINEID;
                        cmd.Parameters.Add(p31);

                        // The line's own LINKID, not _linkid, scopes both the match and the
                        // insert, while the header update and the renumbering use _linkid. If the
                        // two differ, the line is stored under ol1.LINKID and the renumbering at
                        // the end does not reach it.
                        SqlParameter p32 = new SqlParameter("@ORDL_LINKID", SqlDbType.Int, 9);
                        p32.Value = ol1.LINKID;
                        cmd.Parameters.Add(p32);

                        SqlParameter p33 = new SqlParameter("@LINENUMBER", SqlDbType.Int, 9);
                        p33.Value = ol1.LINENUMBER;
                        cmd.Parameters.Add(p33);

                        SqlParameter p34 = new SqlParameter("@QTYORDER", SqlDbType.Decimal, 18);
                        p34.Value = ol1.QTYORDER;
                        cmd.Parameters.Add(p34);

                        SqlParameter p35 = new SqlParameter("@DISCOUNT", SqlDbType.Decimal, 18);
                        p35.Value = ol1.DISCOUNT;
                        cmd.Parameters.Add(p35);

                        SqlParameter p36 = new SqlParameter("@FK_PRODUCT", SqlDbType.Int, 9);
                        // A product key of 0 or below marks a free-text line: FK_PRODUCT becomes
                        // NULL, LINETYPE becomes 0 and the trimmed description is copied to
                        // PRODMEMO. Example: FK_PRODUCT 0 with description " Freight " gives NULL,
                        // 0 and "Freight"; FK_PRODUCT 42 gives 42, 1 and a NULL memo.
                        if (ol1.FK_PRODUCT <= 0)
                            p36.Value = DBNull.Value;
                        else
                            p36.Value = ol1.FK_PRODUCT;
                        cmd.Parameters.Add(p36);

                        SqlParameter p37 = new SqlParameter("@PRODID", SqlDbType.VarChar, 50);
                        // Product ids that are blank or only whitespace are stored as NULL. A null
                        // PRODID, or a null PRODDESC below, throws here, which rolls back the
                        // whole order and returns -1.
                        if (ol1.PRODID.Trim() == "")
                            p37.Value = DBNull.Value;
                        else
                            p37.Value = ol1.PRODID.Trim();
                        cmd.Parameters.Add(p37);

                        SqlParameter p38 = new SqlParameter("@PRODDESC", SqlDbType.VarChar, 60);
                        p38.Value = ol1.PRODDESC.Trim();
                        cmd.Parameters.Add(p38);

                        SqlParameter p39 = new SqlParameter("@CURR_PRICE", SqlDbType.Money, -1);
                        p39.Value = ol1.CURR_PRICE;
                        cmd.Parameters.Add(p39);

                        SqlParameter p40 = new SqlParameter("@ORDL_CURR_DISCOUNT", SqlDbType.Money, -1);
                        p40.Value = ol1.CURR_DISCOUNT;
                        cmd.Parameters.Add(p40);

                        SqlParameter p41 = new SqlParameter("@ORDL_CURR_VAT", SqlDbType.Money, -1);
                        p41.Value = ol1.CURR_VAT;
                        cmd.Parameters.Add(p41);

                        SqlParameter p42 = new SqlParameter("@CURR_PRODTAX", SqlDbType.Money, -1);
                        p42.Value = ol1.CURR_PRODTAX;
                        cmd.Parameters.Add(p42);

                        SqlParameter p43 = new SqlParameter("@CURR_SUM", SqlDbType.Money, -1);
                        p43.Value = ol1.CURR_SUM;
                        cmd.Parameters.Add(p43);

                        SqlParameter p44 = new SqlParameter("@SUM_B", SqlDbType.Money, -1);
                        p44.Value = ol1.SUM_B;
                        cmd.Parameters.Add(p44);

                        // DATEDELIV, PictureId and TIMESTAMP are used only by the INSERT branch,
                        // so an updated line keeps its stored values for them. The UPDATE also
                        // leaves CURR_PRODTAX and LINKEDLINE unchanged.
                        SqlParameter p45 = new SqlParameter("@DATEDELIV", SqlDbType.DateTime, 9);
                        p45.Value = SqlString.Null;
                        cmd.Parameters.Add(p45);

                        // The local current time is sent as text, and the provider converts it to
                        // DateTime for this parameter; new and updated lines both receive it.
                        SqlParameter p46 = new SqlParameter("@ORDL_UPDATEDATETIME", SqlDbType.DateTime, 9);
                        p46.Value = DateTime.Now.ToString();
                        cmd.Parameters.Add(p46);

                        SqlParameter p47 = new SqlParameter("@PictureId", SqlDbType.VarChar, 60);
                        p47.Value = SqlString.Null;
                        cmd.Parameters.Add(p47);

                        SqlParameter p48 = new SqlParameter("@ORDL_TIMESTAMP", SqlDbType.VarChar, 50);
                        p48.Value = "";
                        cmd.Parameters.Add(p48);

                        // The stock and invoiced quantities both copy the ordered quantity, so a
                        // line of 3 gets QTYSTORE 3 and QTYINV 3, on insert and on update alike.
                        SqlParameter p49 = new SqlParameter("@QTYSTORE", SqlDbType.Decimal, 18);
                        p49.Value = ol1.QTYORDER;
                        cmd.Parameters.Add(p49);

                        SqlParameter p50 = new SqlParameter("@QTYINV", SqlDbType.Decimal, 18);
                        p50.Value = ol1.QTYORDER;
                        cmd.Parameters.Add(p50);

                        SqlParameter p51 = new SqlParameter("@VATCODEID", SqlDbType.Int, 9);
                        // Only 0 maps to NULL; any other value, negative ones included, is stored
                        // as given.
                        if (ol1.VATCODEID == 0)
                            p51.Value = DBNull.Value;
                        else
                            p51.Value = ol1.VATCODEID;
                        cmd.Parameters.Add(p51);

                        SqlParameter p52 = new SqlParameter("@LINETYPE", SqlDbType.Int, 9);
                        if (ol1.FK_PRODUCT <= 0)
                            p52.Value = 0;
                        else
                            p52.Value = 1;
                        cmd.Parameters.Add(p52);

                        SqlParameter p53 = new SqlParameter("@PRODMEMO", SqlDbType.VarChar, 500);
                        if (ol1.FK_PRODUCT <= 0)
                            p53.Value = ol1.PRODDESC.Trim();
                        else
                            p53.Value = DBNull.Value;
                        cmd.Parameters.Add(p53);

                        SqlParameter p54 = new SqlParameter("@LINKEDLINE", SqlDbType.Int, 9);
                        p54.Value = ol1.LINKEDLINE;
                        cmd.Parameters.Add(p54);

                        // Overwritten on every pass, so only the last line's count survives; an
                        // update counts every row that matched the lookup.
                        ex_stat = cmd.ExecuteNonQuery();
                    }
                    // Runs after all upserts so that newly inserted lines are included. It covers
                    // every line stored under _linkid, not only the lines sent in this call.
                    cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    // Renumbers every line of the order from 0 upward in the order of the
                    // LINENUMBER values written above. For example, three lines get 0, 1 and 2.
                    cmd.CommandText = @"
update g_orderl set LINENUMBER=ol.rn from (select LINEID, row_number() over (order by LINENUMBER, LINEID) - 1 as rn from g_orderl where LINKID=@OrdL_LINKID) ol where g_orderl.LINEID=ol.LINEID";

                    SqlParameter p99 = new SqlParameter("@OrdL_LINKID", SqlDbType.Int, 9);
                    p99.Value = _linkid;
                    cmd.Parameters.Add(p99);
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();

                    // The commit comes before the connection is closed. The finally block then
                    // closes and disposes again, which has no further effect.
                    trans.Commit();
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                    #endregion
                    return ex_stat;
                }
                catch (Exception ex2)
                {
                    // The rollback discards the header update, the receipt delete and every line
                    // written so far, and callers only see -1.
                    string errmsg = ex2.Message;
                    trans.Rollback();
                    ex_stat = -1;
                    return ex_stat;
                }
                finally
                {
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                }
            }
            catch
            {
                // Reached when opening the connection or starting the transaction throws, or when
                // the rollback itself throws.
                ex_stat = -1;
                con.Close();
                con.Dispose();
                return ex_stat;
            }
            finally
            {
                con.Close();
                con.Dispose();
                
            }
        }
        /// <summary>
        /// Inserts one order header without a transaction and returns the ExecuteNonQuery count,
        /// which is 1 for a stored row, or -1 on failure. The money totals and the contact name
        /// come from the database, not from the arguments.
        /// </summary>
        public int Insert_G_ORDER_Old(int _linkid, int _orderid, int _invoiceid, int _contid, string posadr, string dlvadr,int dlv_option_id, int pay_term_id, string uid, string refr, string cpersid,  string ord_extid, string brutto, string _online_orderid, string _online_linkid,  List<OrderLine> lst_orderline)
        {
            ex_stat = -1;
            try
            {
                // Delivery option and payment term ids of 0 or below default to 1, so 0 or -5 both
                // store 1 in DATA2 and DATA4.
                if (dlv_option_id <= 0)
                    dlv_option_id = 1;
                if (pay_term_id <= 0)
                    pay_term_id = 1;
               
                con = new SqlConnection(ConnectionString);
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                // CONTNAME takes the first NAME found for _contid, with a NULL name read as ''; if
                // no contact matches, the subquery yields NULL. The five totals sum the stored
                // G_ORDERl rows of _linkid: lines with CURR_SUM 100 and 50 give CURR_SUM_N 150,
                // and with no lines every total is NULL.
                cmd = new SqlCommand(@"INSERT INTO G_ORDER([LINKID]
      ,[STATUSID]
      ,[ORDERID]
      ,[INVOICEID]
      ,[CONTID]
      ,[CONTNAME]
      ,[ADRINVOICE]
      ,[ADRDELIV]
      ,[DATA2]
      ,[DATA4]
      ,[DATA7]
      ,[DATEDUE]
      ,[DATEREG]
      ,[CURR_SUM_N]
      ,[CURR_DISCOUNT]
      ,[CURR_VAT]
      ,[CURR_PRODTAX]
      ,[CURR_SUM_B]
      ,[USERID]
      ,[FK_CPERS]
      ,[REFERENCE]
      ,[TIMESTAMP]
      ,[DeletedStatus]
      ,[SynDatetime]
      ,[Status]
      ,[UPDATEDATETIME]
      ,[LORDERPICKED]
      ,[LORDERREADY]
      ,[LORDERFINISH]
      ,[EXTID]
      ,[BRUTTO]
      ,[LORDERWEB]
      ,[ONLINE_LINKID]
      ,[ONLINE_ORDERID]
      ,[FREIGHTNUMBER]
      ,[MEMOPACK]
      ,[DATA15]
      ,[Online_Order_Number]
      ,[Online_Reference]
      ,[DATA67]) VALUES(@LINKID,@STATUSID,@ORDERID,@INVOICEID,@CONTID,(select top 1 isnull(NAME,'') as NAME from G_CONTAC where CONTID="+_contid+ "),@ADRINVOICE,@ADRDELIV,@DATA2,@DATA4,@DATA7,@DATEDUE,@DATEREG,(select SUM(CURR_SUM) from G_ORDERl where LINKID="+_linkid+ "),(select SUM(CURR_DISCOUNT) from G_ORDERl where LINKID=" + _linkid + "),(select SUM(CURR_VAT) from G_ORDERl where LINKID=" + _linkid + "),(select SUM(CURR_PRODTAX) from G_ORDERl where LINKID=" + _linkid + "),(select SUM(SUM_B) from G_ORDERl where LINKID=" + _linkid + "),@USERID,@FK_CPERS,@REFERENCE,@TIMESTAMP,@DeletedStatus,@SynDatetime,@Status,@UPDATEDATETIME,@LORDERPICKED,@LORDERREADY,@LORDERFINISH,@EXTID,@BRUTTO,@LORDERWEB,@ONLINE_LINKID,@ONLINE_ORDERID,@FREIGHTNUMBER,@MEMOPACK,@DATA15,@Online_Order_Number,@Online_Reference,@DATA67)", con);

                SqlParameter p3 = new SqlParameter("@LINKID", SqlDbType.Int, 9);
                p3.Value = _linkid;
                cmd.Parameters.Add(p3);
                
                SqlParameter p4 = new SqlParameter("@ORDERID", SqlDbType.Int, 9);
                p4.Value = _orderid;
                cmd.Parameters.Add(p4);

                SqlParameter p22 = new SqlParameter("@STATUSID", SqlDbType.Int, 9);
                p22.Value = 5200;
                cmd.Parameters.Add(p22);
                
                
                

                // An invoice id of 0 or below is stored as NULL; positive ids are kept.
                SqlParameter p9 = new SqlParameter("@INVOICEID", SqlDbType.Int, 9);
                if (_invoiceid <= 0)
                    p9.Value = SqlString.Null;
                else
                    p9.Value = _invoiceid;
                cmd.Parameters.Add(p9);

               



                SqlParameter p10 = new SqlParameter("@CONTID", SqlDbType.Int, 9);
                p10.Value = _contid;
                cmd.Parameters.Add(p10);

               

                SqlParameter p18 = new SqlParameter("@ADRINVOICE", SqlDbType.VarChar, -1);
                p18.Value = posadr;
                cmd.Parameters.Add(p18);

                SqlParameter p19 = new SqlParameter("@ADRDELIV", SqlDbType.VarChar, -1);
                p19.Value = dlvadr;
                cmd.Parameters.Add(p19);

                SqlParameter p20 = new SqlParameter("@DATA2", SqlDbType.Int, 9);
                p20.Value = dlv_option_id;
                cmd.Parameters.Add(p20);

                SqlParameter p21 = new SqlParameter("@DATA4", SqlDbType.Int, 9);
                p21.Value = pay_term_id;
                cmd.Parameters.Add(p21);


               
               
                
                SqlParameter p24 = new SqlParameter("@DATA7", SqlDbType.Int, 9);
                p24.Value = 1;
                cmd.Parameters.Add(p24);

                SqlParameter p25 = new SqlParameter("@DATEDUE", SqlDbType.DateTime, 9);
                p25.Value = SqlString.Null;
                cmd.Parameters.Add(p25);

                SqlParameter p26 = new SqlParameter("@DATEREG", SqlDbType.DateTime, 9);
                p26.Value = DateTime.Now;
                cmd.Parameters.Add(p26);

               

               

            

               

               
                
                SqlParameter p32 = new SqlParameter("@USERID", SqlDbType.VarChar, 50);
                p32.Value = uid;
                cmd.Parameters.Add(p32);

                // Only an exact empty string becomes NULL. Any other text goes to an Int parameter
                // and must parse as an integer when the command runs; otherwise the insert fails
                // and -1 is returned.
                if (cpersid == "")
                {
                    SqlParameter p33 = new SqlParameter("@FK_CPERS", SqlDbType.Int, 9);
                    p33.Value = SqlString.Null;
                    cmd.Parameters.Add(p33);
                }
                else
                {
                    SqlParameter p33 = new SqlParameter("@FK_CPERS", SqlDbType.Int, 9);
                    p33.Value = cpersid;
                    cmd.Parameters.Add(p33);
                }



                SqlParameter p35 = new SqlParameter("@REFERENCE", SqlDbType.VarChar, 50);
                p35.Value = refr;
                cmd.Parameters.Add(p35);

                SqlParameter p36 = new SqlParameter("@TIMESTAMP", SqlDbType.VarChar, 50);
                p36.Value = "";
                cmd.Parameters.Add(p36);


                SqlParameter p37 = new SqlParameter("@DeletedStatus", SqlDbType.Int, 9);
                p37.Value = SqlString.Null;
                cmd.Parameters.Add(p37);

                SqlParameter p38 = new SqlParameter("@SynDatetime", SqlDbType.DateTime, 9);
                p38.Value = DateTime.Now;
                cmd.Parameters.Add(p38);

                SqlParameter p39 = new SqlParameter("@Status", SqlDbType.VarChar, 50);
                p39.Value = "Pending";
                cmd.Parameters.Add(p39);


                SqlParameter p40 = new SqlParameter("@UPDATEDATETIME", SqlDbType.DateTime, 9);
                p40.Value = DateTime.Now;
                cmd.Parameters.Add(p40);

                SqlParameter p41 = new SqlParameter("@LORDERPICKED", SqlDbType.Bit, 1);
                p41.Value = 0;
                cmd.Parameters.Add(p41);

                SqlParameter p42 = new SqlParameter("@LORDERREADY", SqlDbType.Bit, 1);
                p42.Value = 0;
                cmd.Parameters.Add(p42);

                SqlParameter p43 = new SqlParameter("@LORDERFINISH", SqlDbType.Bit, 1);
                p43.Value = 0;
                cmd.Parameters.Add(p43);

                SqlParameter p44 = new SqlParameter("@EXTID", SqlDbType.VarChar, 50);
                p44.Value = ord_extid;
                cmd.Parameters.Add(p44);

                SqlParameter p45 = new SqlParameter("@BRUTTO", SqlDbType.Bit, 1);
                // The text must hold an integer, such as "1" or "0", for the bit column.
                // Non-numeric text throws before the insert and ends in the catch with -1, while a
                // null string converts to 0.
                p45.Value = Convert.ToInt32(brutto);
                cmd.Parameters.Add(p45);

                SqlParameter p46 = new SqlParameter("@LORDERWEB", SqlDbType.Bit, 1);
                p46.Value = 1;
                cmd.Parameters.Add(p46);

                // Both online key columns receive _linkid, while the texts _online_orderid and
                // _online_linkid go to Online_Order_Number and Online_Reference below.
                SqlParameter p47 = new SqlParameter("@ONLINE_LINKID", SqlDbType.Int, 9);
                p47.Value = _linkid;
                cmd.Parameters.Add(p47);

                SqlParameter p48 = new SqlParameter("@ONLINE_ORDERID", SqlDbType.Int, 9);
                p48.Value = _linkid;
                cmd.Parameters.Add(p48);

                SqlParameter p49 = new SqlParameter("@FREIGHTNUMBER", SqlDbType.VarChar, -1);
                p49.Value = SqlString.Null;
                cmd.Parameters.Add(p49);

                SqlParameter p50 = new SqlParameter("@MEMOPACK", SqlDbType.VarChar, -1);
                p50.Value = SqlString.Null;
                cmd.Parameters.Add(p50);

                SqlParameter p51 = new SqlParameter("@Online_Order_Number", SqlDbType.VarChar, 50);
                p51.Value = _online_orderid;
                cmd.Parameters.Add(p51);

                SqlParameter p52 = new SqlParameter("@Online_Reference", SqlDbType.VarChar, 50);
                p52.Value = _online_linkid;
                cmd.Parameters.Add(p52);

                SqlParameter p53 = new SqlParameter("@DATA15", SqlDbType.Int, 9);
                p53.Value = 1;
                cmd.Parameters.Add(p53);

                SqlParameter p54 = new SqlParameter("@DATA67", SqlDbType.Int, 9);
                p54.Value = 1;
                cmd.Parameters.Add(p54);
                // ex_stat becomes the number of inserted rows; any SQL error throws and ends in
                // the catch with -1.
                ex_stat = cmd.ExecuteNonQuery();
                 
                con.Close();
                con.Dispose();
                cmd.Dispose();

                return ex_stat;
            }
            catch
            {
                // Any exception from opening the connection, setting up parameters or running the
                // insert lands here. The insert is a single statement, so nothing was written if
                // it failed.
                ex_stat = -1;
                con.Close();
                con.Dispose();
                return ex_stat;
            }
            finally
            {
                con.Close();
                con.Dispose();
              
            }
        }

        /// <summary>
        /// Removes the receipt rows of an order that have ReceiptID 0, first the lines and then the
        /// header row, in one transaction. Returns the total rows deleted by both statements, or
        /// -1.
        /// </summary>
        public int Delete_Order_Receipt(int _linkid)
        {
            ex_stat = -1;
            // The connection is opened outside the try, so a connection failure throws to the
            // caller instead of returning -1.
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            trans = con.BeginTransaction();
            try
            {

                // ExecuteNonQuery on this two-statement batch reports the sum of both deletes:
                // three line rows and one header row give 4, and nothing matching gives 0.
                // Receipts with any other ReceiptID stay in place.
                cmd.CommandText = @"
Delete from  G_ORDERL_RECEIPT where LINKID=@ONLINE_LINKID and ReceiptID=0
Delete from  G_ORDER_RECEIPT where LINKID=@ONLINE_LINKID and ReceiptID=0";

                cmd.Connection = con;
                cmd.Transaction = trans;

                // AddWithValue infers an Int parameter from the int argument.
                cmd.Parameters.AddWithValue("@ONLINE_LINKID", _linkid);

                ex_stat = cmd.ExecuteNonQuery();
                trans.Commit();
            }
            catch
            {
                // Rolls back both deletes together, so either both tables lose their rows or
                // neither does.
                trans.Rollback();
                ex_stat = -1;
            }
            finally
            {
                // Runs on success and on failure alike, releasing the connection opened above.
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }

            return ex_stat;

        }


    }
}
