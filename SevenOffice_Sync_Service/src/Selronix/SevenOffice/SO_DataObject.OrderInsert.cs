/*
 * Stores one sales order, a header row plus its lines, in the POS database through a single method
 * of the SO_DataObject class. The method reuses the shared class fields con, cmd, trans, ex_stat
 * and errhndlr_obj rather than locals, so concurrent calls on one instance would overwrite each
 * other's state. The header insert runs first and each line insert follows on the same connection
 * and transaction. The commit comes only after the last line. Every failure is logged through
 * SO_ErrorHandler and reported to the caller as -1 instead of an exception.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using SO.Class;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Writes one order header to G_ORDER and then one G_ORDERL row per entry in lst_ordl, all
        /// on a single connection inside one transaction, so either the whole order is stored or
        /// nothing is. Returns the row count of the last line insert, or of the header insert for an
        /// empty line list, which is 1 for a stored order, and -1 on failure.
        /// </summary>
        public int Insert_G_ORDER(int _linkid, int _orderid, int invoice_number, int _contid, string posadr, string dlvadr, int dlv_option_id, int pay_term_id, string uid, string refr, string cpersid, string ord_extid, string brutto, string _online_orderid, string _online_linkid, decimal _CURR_SUM_N, decimal _CURR_DISCOUNT, decimal _CURR_VAT, decimal _CURR_SUM_B, List<OrderLine> lst_ordl, int ord_type, int order_status, int inv_stat)
        {
            // Starts at -1 so that any path that fails before an insert reports -1.
            ex_stat = -1;
            // Counts the lines inserted so far and supplies each line's LINENUMBER, so numbering
            // restarts at 1 on every call.
            int ol_cnt = 0;
            try
            {
                // A missing or non-positive delivery option is replaced by 1 before it reaches
                // DATA2, so the header never gets 0 or a negative value there.
                if (dlv_option_id <= 0)
                {
                    dlv_option_id = 1;
                }
                // The same default applies to the payment term stored in DATA4: 0 or -5 both
                // become 1.
                if (pay_term_id <= 0)
                {
                    pay_term_id = 1;
                }
                cmd = new SqlCommand();
                // A new connection is created on every call, so the state check below always finds
                // it closed and Open always runs.
                con = new SqlConnection(ConnectionString);
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                // All header and line inserts are bound to this transaction. Nothing becomes
                // visible to other sessions until Commit, and the inner catch can undo a
                // half-written order.
                trans = con.BeginTransaction();
                try
                {
                    ex_stat = -1;
                    cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    // CONTNAME is not passed in but read from G_CONTAC by the same CONTID inside
                    // the INSERT, and CURR_PRODTAX on the header is the literal 0. ISNULL turns a
                    // stored NULL name into an empty string, but when no contact row matches, the
                    // subquery itself yields NULL.
                    cmd.CommandText = "INSERT INTO G_ORDER(\r\n       [LINKID]\r\n      ,[STATUSID]\r\n      ,[ORDERID]\r\n      ,[INVOICEID]\r\n      ,[CONTID]\r\n      ,[CONTNAME]\r\n      ,[ADRINVOICE]\r\n      ,[ADRDELIV]\r\n      ,[DATA2]\r\n      ,[DATA4]\r\n      ,[DATA7]\r\n      ,[DATEDUE]\r\n      ,[DATEREG]\r\n      ,[CURR_SUM_N]\r\n      ,[CURR_DISCOUNT]\r\n      ,[CURR_VAT]\r\n      ,[CURR_PRODTAX]\r\n      ,[CURR_SUM_B]\r\n      ,[USERID]\r\n      ,[FK_CPERS]\r\n      ,[REFERENCE]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime]\r\n      ,[Status]\r\n      ,[UPDATEDATETIME]\r\n      ,[LORDERPICKED]\r\n      ,[LORDERREADY]\r\n      ,[LORDERFINISH]\r\n      ,[EXTID]\r\n      ,[BRUTTO]\r\n      ,[LORDERWEB]\r\n      ,[ONLINE_LINKID]\r\n      ,[ONLINE_ORDERID]\r\n      ,[FREIGHTNUMBER]\r\n      ,[MEMOPACK],[Online_Order_Number],[Online_Reference]\r\n      ) VALUES(@LINKID,@STATUSID,@ORDERID,@INVOICEID,@CONTID,(select top 1 isnull(NAME,'') as NAME from G_CONTAC where CONTID=@CONTID),@ADRINVOICE,@ADRDELIV,@DATA2,@DATA4,@DATA7,@DATEDUE,@DATEREG,@CURR_SUM_N,@CURR_DISCOUNT,@CURR_VAT,0,@CURR_SUM_B,@USERID,@FK_CPERS,@REFERENCE,@TIMESTAMP,@DeletedStatus,@SynDatetime,@Status,@UPDATEDATETIME,@LORDERPICKED,@LORDERREADY,@LORDERFINISH,@EXTID,@BRUTTO,@LORDERWEB,@ONLINE_LINKID,@ONLINE_ORDERID,@FREIGHTNUMBER,@MEMOPACK,@Online_Order_Number,@Online_Reference)";
                    SqlParameter param;
                    param = new SqlParameter("@LINKID", SqlDbType.Int, 9);
                    param.Value = _linkid;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@ORDERID", SqlDbType.Int, 9);
                    param.Value = _orderid;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@STATUSID", SqlDbType.Int, 9);
                    param.Value = order_status;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@INVOICEID", SqlDbType.Int, 9);
                    // An invoice number of 0 means the order has no invoice yet, so INVOICEID is
                    // stored as NULL; any other value is stored unchanged.
                    if (invoice_number == 0)
                    {
                        param.Value = SqlString.Null;
                    }
                    else
                    {
                        param.Value = invoice_number;
                    }
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@CONTID", SqlDbType.Int, 9);
                    param.Value = _contid;
                    cmd.Parameters.Add(param);
                    // Size -1 declares the address parameters as varchar(max), so addresses of any
                    // length are sent whole.
                    param = new SqlParameter("@ADRINVOICE", SqlDbType.VarChar, -1);
                    param.Value = posadr;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@ADRDELIV", SqlDbType.VarChar, -1);
                    param.Value = dlvadr;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@DATA2", SqlDbType.Int, 9);
                    param.Value = dlv_option_id;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@DATA4", SqlDbType.Int, 9);
                    param.Value = pay_term_id;
                    cmd.Parameters.Add(param);
                    // DATA7 is fixed at 1 for every order written here, whatever the caller
                    // passes.
                    param = new SqlParameter("@DATA7", SqlDbType.Int, 9);
                    param.Value = 1;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@DATEDUE", SqlDbType.DateTime, 9);
                    param.Value = SqlString.Null;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@DATEREG", SqlDbType.DateTime, 9);
                    // DATEREG, SynDatetime and UPDATEDATETIME each call DateTime.Now separately.
                    // They hold local time and can differ by a few milliseconds within one order.
                    param.Value = DateTime.Now;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@CURR_DISCOUNT", SqlDbType.Decimal, 8);
                    param.Value = _CURR_DISCOUNT;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@CURR_SUM_N", SqlDbType.Decimal, 8);
                    param.Value = _CURR_SUM_N;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@CURR_VAT", SqlDbType.Decimal, 8);
                    param.Value = _CURR_VAT;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@CURR_SUM_B", SqlDbType.Decimal, 8);
                    param.Value = _CURR_SUM_B;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@USERID", SqlDbType.VarChar, 50);
                    param.Value = "";
                    cmd.Parameters.Add(param);
                    // An empty contact-person id is stored as NULL. Any other string is converted
                    // to int when the command runs, and a non-numeric value makes the insert fail,
                    // which rolls the order back.
                    if (cpersid == "")
                    {
                        param = new SqlParameter("@FK_CPERS", SqlDbType.Int, 9);
                        param.Value = SqlString.Null;
                        cmd.Parameters.Add(param);
                    }
                    else
                    {
                        param = new SqlParameter("@FK_CPERS", SqlDbType.Int, 9);
                        param.Value = cpersid;
                        cmd.Parameters.Add(param);
                    }
                    param = new SqlParameter("@REFERENCE", SqlDbType.VarChar, 50);
                    param.Value = refr;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@TIMESTAMP", SqlDbType.VarChar, 50);
                    param.Value = "";
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@DeletedStatus", SqlDbType.Int, 9);
                    param.Value = SqlString.Null;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@SynDatetime", SqlDbType.DateTime, 9);
                    param.Value = DateTime.Now;
                    cmd.Parameters.Add(param);
                    // New orders always start with the text status Pending, separate from the
                    // numeric STATUSID taken from order_status.
                    param = new SqlParameter("@Status", SqlDbType.VarChar, 50);
                    param.Value = "Pending";
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@UPDATEDATETIME", SqlDbType.DateTime, 9);
                    param.Value = DateTime.Now;
                    cmd.Parameters.Add(param);
                    // The picked, ready and finish flags all start false, since a newly stored
                    // order has not been handled yet.
                    param = new SqlParameter("@LORDERPICKED", SqlDbType.Bit, 1);
                    param.Value = 0;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@LORDERREADY", SqlDbType.Bit, 1);
                    param.Value = 0;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@LORDERFINISH", SqlDbType.Bit, 1);
                    param.Value = 0;
                    cmd.Parameters.Add(param);
                    // ord_extid fills EXTID and also Online_Order_Number below, so both columns
                    // carry the same external order number.
                    param = new SqlParameter("@EXTID", SqlDbType.VarChar, 50);
                    param.Value = ord_extid;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@BRUTTO", SqlDbType.Bit, 1);
                    // brutto arrives as text and is turned into the bit: "1" gives 1, "0" gives 0,
                    // and a null string gives 0. Text that is not a number throws, and the order
                    // is rolled back.
                    param.Value = Convert.ToInt32(brutto);
                    cmd.Parameters.Add(param);
                    // LORDERWEB is always 1, marking every order stored by this method as a web
                    // order.
                    param = new SqlParameter("@LORDERWEB", SqlDbType.Bit, 1);
                    param.Value = 1;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@ONLINE_LINKID", SqlDbType.Int, 9);
                    param.Value = _linkid;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@ONLINE_ORDERID", SqlDbType.Int, 9);
                    param.Value = _linkid;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@FREIGHTNUMBER", SqlDbType.VarChar, -1);
                    param.Value = SqlString.Null;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@MEMOPACK", SqlDbType.VarChar, -1);
                    param.Value = SqlString.Null;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@Online_Order_Number", SqlDbType.VarChar, 50);
                    param.Value = ord_extid;
                    cmd.Parameters.Add(param);
                    param = new SqlParameter("@Online_Reference", SqlDbType.VarChar, 50);
                    // Online_Reference gets the external order number only when inv_stat is 1. For
                    // any other inv_stat it is NULL.
                    if (inv_stat == 1)
                    {
                        param.Value = ord_extid;
                    }
                    else
                    {
                        param.Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(param);
                    cmd.CommandType = CommandType.Text;
                    // A successful header insert affects one row, so ex_stat becomes 1. For an
                    // order with no lines, this is the value returned.
                    ex_stat = cmd.ExecuteNonQuery();
                    // Each OrderLine becomes one G_ORDERL row, inserted in list order.
                    foreach (OrderLine _ord in lst_ordl)
                    {
                        ol_cnt++;
                        // Each line gets a fresh command with its own parameter collection, so the
                        // header's parameters are not resent. The connection and transaction must
                        // be attached again each time.
                        cmd = new SqlCommand();
                        cmd.Connection = con;
                        cmd.Transaction = trans;
                        cmd.CommandText = "INSERT INTO G_ORDERL([LINEID]\r\n      ,[LINKID]\r\n      ,[LINENUMBER]\r\n      ,[QTYORDER]\r\n      ,[DISCOUNT]\r\n      ,[FK_PRODUCT]\r\n      ,[PRODID]\r\n      ,[PRODDESC]\r\n      ,[CURR_PRICE]\r\n      ,[CURR_DISCOUNT]\r\n      ,[CURR_VAT]\r\n      ,[CURR_PRODTAX]\r\n      ,[CURR_SUM]\r\n      ,[SUM_B]\r\n      ,[DATEDELIV]\r\n      ,[UPDATEDATETIME]\r\n      ,[PictureId]\r\n      ,[TIMESTAMP]\r\n      ,[QTYSTORE]\r\n      ,[QTYINV]\r\n      ,[VATCODEID],[LINETYPE],[PRODMEMO],[LINKEDLINE]) VALUES(@LINEID,@ORDL_LINKID,@LINENUMBER,@QTYORDER,@DISCOUNT,@FK_PRODUCT,@PRODID,@PRODDESC,@CURR_PRICE,@ol_CURR_DISCOUNT,@ORDL_CURR_VAT,@CURR_PRODTAX,@CURR_SUM,@SUM_B,@DATEDELIV,@ORDL_UPDATEDATETIME,@PictureId,@ORDL_TIMESTAMP,@QTYSTORE,@QTYINV,@VATCODEID,@LINETYPE,@PRODMEMO,@LINKEDLINE)";
                        param = new SqlParameter("@LINEID", SqlDbType.Int, 9);
                        param.Value = _ord.LINEID;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@ORDL_LINKID", SqlDbType.Int, 9);
                        // LINKID comes from the line object itself, not from the _linkid argument.
                        // The caller has to set it on every line so the lines join to the header
                        // just written.
                        param.Value = _ord.LINKID;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@LINENUMBER", SqlDbType.Int, 9);
                        // LINENUMBER is the position in lst_ordl, not a value from the line: the
                        // third line in the list gets 3.
                        param.Value = ol_cnt;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@QTYORDER", SqlDbType.Decimal, 18);
                        param.Value = _ord.QTYORDER;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@DISCOUNT", SqlDbType.Decimal, 18);
                        param.Value = _ord.DISCOUNT;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@FK_PRODUCT", SqlDbType.Int, 9);
                        // A line without a product (FK_PRODUCT 0 or negative) stores FK_PRODUCT as
                        // NULL. The same test decides LINETYPE and PRODMEMO further down.
                        if (_ord.FK_PRODUCT <= 0)
                        {
                            param.Value = DBNull.Value;
                        }
                        else
                        {
                            param.Value = _ord.FK_PRODUCT;
                        }
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@PRODID", SqlDbType.VarChar, 50);
                        // A product id that is blank after trimming, such as "   ", is stored as
                        // NULL; otherwise the trimmed id is stored.
                        if (_ord.PRODID.Trim() == "")
                        {
                            param.Value = DBNull.Value;
                        }
                        else
                        {
                            param.Value = _ord.PRODID.Trim();
                        }
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@PRODDESC", SqlDbType.VarChar, 60);
                        // A null description stores NULL; any other description is trimmed first,
                        // so " Lamp " is stored as "Lamp".
                        if (_ord.PRODDESC == null)
                        {
                            param.Value = DBNull.Value;
                        }
                        else
                        {
                            param.Value = _ord.PRODDESC.Trim();
                        }
                        cmd.Parameters.Add(param);
                        // The line's money amounts are sent as SQL money, while the header totals
                        // above use decimal.
                        param = new SqlParameter("@CURR_PRICE", SqlDbType.Money, -1);
                        param.Value = _ord.CURR_PRICE;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@ol_CURR_DISCOUNT", SqlDbType.Money, -1);
                        param.Value = _ord.CURR_DISCOUNT;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@ORDL_CURR_VAT", SqlDbType.Money, -1);
                        param.Value = _ord.CURR_VAT;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@CURR_PRODTAX", SqlDbType.Money, -1);
                        param.Value = _ord.CURR_PRODTAX;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@CURR_SUM", SqlDbType.Money, -1);
                        param.Value = _ord.CURR_SUM;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@SUM_B", SqlDbType.Money, -1);
                        param.Value = _ord.SUM_B;
                        cmd.Parameters.Add(param);
                        // The delivery date is always stored as NULL when a line is created.
                        param = new SqlParameter("@DATEDELIV", SqlDbType.DateTime, 9);
                        param.Value = SqlString.Null;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@ORDL_UPDATEDATETIME", SqlDbType.DateTime, 9);
                        param.Value = DateTime.Now.ToString();
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@PictureId", SqlDbType.VarChar, 60);
                        param.Value = SqlString.Null;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@ORDL_TIMESTAMP", SqlDbType.VarChar, 50);
                        param.Value = "";
                        cmd.Parameters.Add(param);
                        // QTYSTORE and QTYINV both start equal to the ordered quantity, so an
                        // order of 3 stores 3 in all three quantity columns.
                        param = new SqlParameter("@QTYSTORE", SqlDbType.Decimal, 18);
                        param.Value = _ord.QTYORDER;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@QTYINV", SqlDbType.Decimal, 18);
                        param.Value = _ord.QTYORDER;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@VATCODEID", SqlDbType.Int, 9);
                        // A VAT code of 0 is stored as NULL; any other value, including a negative
                        // one, is passed through.
                        if (_ord.VATCODEID == 0)
                        {
                            param.Value = DBNull.Value;
                        }
                        else
                        {
                            param.Value = _ord.VATCODEID;
                        }
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@LINETYPE", SqlDbType.Int, 9);
                        // LINETYPE follows the product test. FK_PRODUCT 42 gives type 1 with
                        // PRODMEMO NULL. FK_PRODUCT 0 with description " Gift wrap " gives type 0,
                        // FK_PRODUCT NULL, and "Gift wrap" in both PRODDESC and PRODMEMO.
                        if (_ord.FK_PRODUCT <= 0)
                        {
                            param.Value = 0;
                        }
                        else
                        {
                            param.Value = 1;
                        }
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@LINKEDLINE", SqlDbType.Int, 9);
                        // LINKEDLINE is copied from the line as it is, with no check against the
                        // line numbers assigned above.
                        param.Value = _ord.LINKEDLINE;
                        cmd.Parameters.Add(param);
                        param = new SqlParameter("@PRODMEMO", SqlDbType.VarChar, 500);
                        // A free-text line without description gets PRODMEMO NULL, as PRODDESC above.
                        if (_ord.FK_PRODUCT <= 0 && _ord.PRODDESC != null)
                        {
                            param.Value = _ord.PRODDESC.Trim();
                        }
                        else
                        {
                            param.Value = DBNull.Value;
                        }
                        cmd.Parameters.Add(param);
                        // ex_stat is overwritten on every line, so after the loop it holds the row
                        // count of the last line insert only.
                        ex_stat = cmd.ExecuteNonQuery();
                    }
                    // The commit runs only after the header and every line have succeeded, making
                    // the whole order visible at once.
                    trans.Commit();
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                }
                catch (Exception errdes)
                {
                    // The message is kept so it can go into the log entry once the rollback is
                    // done.
                    string er = errdes.Message;
                    // Any error in the header or a line undoes everything written so far in this
                    // call. The exception message is logged, not rethrown.
                    trans.Rollback();
                    // The caller sees only -1; the exception is not passed on.
                    ex_stat = -1;
                    errhndlr_obj = new SO_ErrorHandler();
                    // The log entry starts with a fixed Norwegian text, followed by the exception
                    // message and a newline.
                    errhndlr_obj.MakeEntry("Feil ved lagring av ordre i POS : " + er + "\n");
                }
                finally
                {
                    // Runs whether the commit or the rollback happened, so the connection is
                    // released on both paths.
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                }
                // Return happens after the finally block has run, so the connection is already
                // released when the caller gets the result.
                return ex_stat;
            }
            catch (Exception ex)
            {
                ex_stat = -1;
                errhndlr_obj = new SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Feil ved lagring av ordre i POS : " + ex.Message + "\n");
                return ex_stat;
            }
            finally
            {
                // Releases the connection and command on every path out of the method, including
                // the early failures handled just above.
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
        }

    }
}
