/*
 * Reads end-of-day payment totals and per-card breakdowns from tblOrderPayment for voucher
 * building, adds missing columns to the payment and settings tables, looks up card account names
 * and online order references, and sets STATUS to 0 on matching Site_Activities_Details rows.
 * Every method builds a new connection from ConnectionString and stores it, its command, adapter,
 * table and transaction in fields shared by the whole partial class, so each call replaces what
 * the previous call left there. The column checks have to run before the queries that read cccost,
 * Card2, cccost2, GiftcardBuy or cccosttype. Fetch_POS_Order_Listing_for_Voucher writes to g_order
 * before it reads.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        #region "Functions"
        /// <summary>
        /// Returns one summed amount from tblOrderPayment for a single end-of-day count and status
        /// type. payment_typ picks the column or formula. A nonzero advance_status limits the sum
        /// to rows whose Advance is nonzero. If payment_typ has no branch, such as 13 or anything
        /// above 14, the command has no text and ExecuteScalar throws. The same happens when
        /// payment_typ is 0 or 6 and status_type is outside 0 to 3. Either way the error reaches
        /// the caller, so a result of 0 means no rows or a zero total.
        /// </summary>
        public double POS_Get_Order_Payment_OTH(int linkid, int status_type, int end_of_the_day_count, int payment_typ, string acc_no, int advance_status = 0)
        {
            // This method never assigns ex_stat again, so after a call it reads 0 whatever the
            // outcome.
            ex_stat = 0;
            double ret = 0.00;
            // The connection is new, so the State check always finds it closed. Open runs outside
            // the try, so a connection failure reaches the caller before the finally block exists
            // to run.
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // This command replaces the one left by the previous call. It gives the finally block
            // an object to dispose if no branch below assigns a query.
            cmd = new SqlCommand();
            try
            {
                // Only advance_status 0 takes this unfiltered set of queries. Every other value,
                // not just 1, takes the Advance-filtered set in the else block.
                if (advance_status == 0)
                {
                    if (payment_typ == 0)
                    {
                        // For statuses 0 and 1 the stored salesamount is summed. Statuses 2 and 3
                        // rebuild the total from its payment columns instead.
                        if (status_type == 0 || status_type == 1)
                        {
                            // The aggregate has no GROUP BY, so it always returns one row. When no
                            // rows match, that row holds NULL, which is read as 0 below.
                            cmd = new SqlCommand("select top 1 sum(isnull(salesamount,0)) as [salesamount]  from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                        }
                        else if (status_type == 2)
                        {
                            // Example: rows with cash 100, card 50 and Giftcard NULL give 100 + 50
                            // + 0 = 150. credit_card is not part of this sum, unlike the advance
                            // branch for payment_typ 0.
                            cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                        }
                        else if (status_type == 3)
                        {
                            // Same formula as status 2. Only the StatusType filter differs.
                            cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))  ) as [salesamount] from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                        }
                    }
                    else if (payment_typ == 1)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(card,0)) as [card] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 2)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(credit_card,0)) as [credit_card] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 3)
                    {
                        // Cash net of tips, for example cash 500 and tips 40 give 460. When no
                        // rows match, both sums are NULL, the difference is NULL and the method
                        // returns 0.
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0)) - sum(isnull(tipamount,0))) as [cash] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 4)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(Giftcard,0)) as [Giftcard] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 5)
                    {
                        // acc_no goes through Convert.ToInt32 first. A non-numeric value throws
                        // inside the try and is rethrown, while null becomes 0 and filters on
                        // accno=0. Rows whose salesamount is NULL fail the <=0 test and are left
                        // out. Only this branch reads acc_no. The advance version for payment_typ
                        // 5 ignores it.
                        cmd = new SqlCommand("select top 1 sum(isnull(cash,0)) as [cash] from tblOrderPayment where  accno=" + Convert.ToInt32(acc_no).ToString() + " and salesamount<=0 and StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 6)
                    {
                        if (status_type == 0 || status_type == 1)
                        {
                            // Sales less advances, for example salesamount 1000 and Advance 200
                            // give 800. Statuses 2 and 3 reuse the payment_typ 0 formulas
                            // unchanged.
                            cmd = new SqlCommand("select top 1 (sum(isnull(salesamount,0))-sum(isnull(Advance,0))) as [salesamount] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                        }
                        else if (status_type == 2)
                        {
                            cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                        }
                        else if (status_type == 3)
                        {
                            cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                        }
                    }
                    else if (payment_typ == 7)
                    {
                        // payment_typ 7 is the only case that narrows to one linkid. Every other
                        // branch ignores linkid.
                        cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where  linkid=" + linkid.ToString() + " and StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 8)
                    {
                        // Same as payment_typ 7 but summed over every linkid in the count and
                        // status.
                        cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 9)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(Vipps,0)) as [Vipps] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 10)
                    {
                        // Both card fee columns are summed, as in the advance branch.
                        cmd = new SqlCommand("select top 1 (sum(isnull(cccost,0)) + sum(isnull(cccost2,0))) as [cccost] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 11)
                    {
                        // Card2 is the second card amount on a row, the column added by
                        // Check_Column_For_OrderPayment.
                        cmd = new SqlCommand("select top 1 sum(isnull(Card2,0)) as [Card2] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 12)
                    {
                        cmd = new SqlCommand("select top 1  sum(isnull(tipamount,0)) as [tipamount] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                    else if (payment_typ == 14)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(GiftcardBuy,0)) as [GiftcardBuy] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString(), con);
                    }
                }
                else
                {
                    // In this branch status_type does not change the formula, so any status_type
                    // value produces a query.
                    if (payment_typ == 0)
                    {
                        // This total also adds credit_card. Example: cash 100, card 50,
                        // credit_card 30 and Giftcard 20 give 200 here, but 170 from the status 2
                        // query above.
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0))+sum(isnull(card,0))+sum(isnull(credit_card,0)) + sum(isnull(Giftcard,0))) as [salesamount] from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 1)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(card,0)) as [card] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 2)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(credit_card,0)) as [credit_card] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 3)
                    {
                        cmd = new SqlCommand("select top 1 (sum(isnull(cash,0)) - sum(isnull(tipamount,0))) as [cash] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 4)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(Giftcard,0)) as [Giftcard] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 5)
                    {
                        // No accno filter appears here, so every zero or negative sale row with a
                        // nonzero Advance counts.
                        cmd = new SqlCommand("select top 1 sum(isnull(cash,0)) as [cash] from tblOrderPayment where   salesamount<=0 and StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 6)
                    {
                        // Plain salesamount is summed with no Advance subtracted, unlike
                        // payment_typ 6 with status 0 or 1 in the other branch.
                        cmd = new SqlCommand("select top 1 sum(isnull(salesamount,0)) as [salesamount] from tblOrderPayment where    StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 7)
                    {
                        // The linkid filter combines with the Advance filter, so rows for this
                        // linkid whose Advance is 0 or NULL add nothing.
                        cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where linkid=" + linkid.ToString() + " and   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 8)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(Advance,0)) as [Advance] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 9)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(Vipps,0)) as [Vipps] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 10)
                    {
                        cmd = new SqlCommand("select top 1 (sum(isnull(cccost,0)) + sum(isnull(cccost2,0))) as [cccost] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 11)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(Card2,0)) as [Card2] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 12)
                    {
                        cmd = new SqlCommand("select top 1  sum(isnull(tipamount,0)) as [tipamount] from tblOrderPayment where  StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                    else if (payment_typ == 14)
                    {
                        cmd = new SqlCommand("select top 1 sum(isnull(GiftcardBuy,0)) as [GiftcardBuy] from tblOrderPayment where   StatusType=" + status_type.ToString() + " and EndOfTheDayCount=" + end_of_the_day_count.ToString() + " and ISNULL(Advance,0)!=0", con);
                    }
                }
                // ExecuteScalar runs here to test for NULL and again below to read the value. A
                // NULL sum, which is what no matching rows produce, returns 0.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    ret = 0.00;
                }
                else
                {
                    // The money total is converted to double, so very large or fractional amounts
                    // can lose decimal precision.
                    ret = Convert.ToDouble(cmd.ExecuteScalar());
                }
            }
            catch
            {
                // The exception is rethrown unchanged. The finally block still disposes the
                // command and closes the connection first.
                throw;
            }
            finally
            {
                // The finally runs on both success and rethrow, so the connection opened above is
                // closed and disposed either way.
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return ret;
        }
        /// <summary>
        /// Adds a nullable int column cccosttype to POS_Default_Settings if the column is absent.
        /// Existing rows get NULL, which Get_Credit_Cost_Type reads as 0. Errors from the ALTER are
        /// swallowed and the result is true, but a failure to open the connection happens outside
        /// the try and does reach the caller.
        /// </summary>
        public bool Check_Column_For_POS_Default_Settings()
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            cmd.CommandText = @"
IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'cccosttype'
          AND Object_ID = Object_ID(N'POS_Default_Settings'))
BEGIN
    alter table POS_Default_Settings
	add cccosttype int 
END";
            cmd.Connection = con;
            try
            {
                // If the statement throws, the assignment never happens and ex_stat keeps whatever
                // the last call left in it.
                ex_stat = cmd.ExecuteNonQuery();
            }
            catch
            {
            }
            finally
            {
                cmd.Dispose();
                // The connection is closed here but not disposed.
                con.Close();
            }
            return true;
        }
        /// <summary>
        /// Returns the card fee type stored in POS_Default_Settings as an int, 0 when nothing is
        /// set.
        /// </summary>
        public int Get_Credit_Cost_Type()
        {
            int ret = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // MAX over all settings rows yields one value. An empty table gives NULL, which
            // COALESCE turns into 0. If the column does not exist the exception reaches the
            // caller, after the connection is closed. Check_Column_For_POS_Default_Settings has to
            // run first.
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(cccosttype,0)), 0)  as cccosttype   from POS_Default_Settings", con);
            try
            {
                // COALESCE makes the scalar non-NULL whenever the query succeeds, so this branch
                // is a fallback. Example: rows holding NULL and 2 give MAX(0, 2) = 2. All NULL
                // rows give 0.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    ret = 0;
                }
                else
                {
                    // The query runs a second time to read the value that was checked above.
                    ret = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return ret;
        }
        /// <summary>
        /// Adds the payment columns that the queries below read: cccost, cccosttype, issuerId2,
        /// Card2, cccost2 and GiftcardBuy. Each column is guarded, so rerunning is harmless. Until
        /// this has run, queries that name these columns fail. Errors are swallowed and the result
        /// is always true.
        /// </summary>
        public bool Check_Column_For_OrderPayment()
        {
            // Opening happens outside the try, so connection failures propagate even though errors
            // from the ALTER batch are swallowed.
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            // Each column has its own IF NOT EXISTS guard against sys.columns. Amount columns are
            // added as money and the type and issuer columns as int. Existing rows get NULL in the
            // new columns, which the queries in this class wrap in ISNULL.
            cmd.CommandText = @"
IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'cccost'
          AND Object_ID = Object_ID(N'tblOrderPayment'))
BEGIN
    alter table tblOrderPayment
	add cccost money
END


IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'cccosttype'
          AND Object_ID = Object_ID(N'tblOrderPayment'))
BEGIN
    alter table tblOrderPayment
	add cccosttype int 
END



IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'issuerId2'
          AND Object_ID = Object_ID(N'tblOrderPayment'))
BEGIN
    alter table tblOrderPayment
	add issuerId2  int 
END


IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'Card2'
          AND Object_ID = Object_ID(N'tblOrderPayment'))
BEGIN
    alter table tblOrderPayment
	add Card2  money 
END


IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'cccost2'
          AND Object_ID = Object_ID(N'tblOrderPayment'))
BEGIN
    alter table tblOrderPayment
	add cccost2  money 
END


IF NOT EXISTS(SELECT 1 FROM sys.columns 
          WHERE Name = N'GiftcardBuy'
          AND Object_ID = Object_ID(N'tblOrderPayment'))
BEGIN
    alter table tblOrderPayment
	add GiftcardBuy  money 
END";
            cmd.Connection = con;
            try
            {
                // Errors from the batch land in the empty catch. If the batch stops partway, a
                // later column may still be missing and the method still returns true.
                ex_stat = cmd.ExecuteNonQuery();
            }
            catch
            {
            }
            finally
            {
                cmd.Dispose();
                con.Close();
            }
            return true;
        }
        /// <summary>
        /// Returns one row per distinct linkid for the count and status, with columns linkid,
        /// credit_card and cccost summed over that linkid's payment rows. advance_status 1 keeps
        /// rows with nonzero Advance. Any other value keeps rows whose Advance is 0 or NULL.
        /// </summary>
        public DataTable Fetch_Voucher_Credit_Card_PaymentDetails(int endoftheday, int statustype, int advance_status = 0)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            if (advance_status == 0)
            {
                // A NULL linkid is listed as 0, but the sum subqueries compare the raw LINKID
                // column, so those NULL rows add nothing to the 0 row. The final filter reads the
                // STATUSID of one g_order row for the linkid. A linkid with no g_order row gives
                // NULL, NULL != 5000 is not true, and that linkid is dropped.
                cmd = new SqlCommand(@"

with t as (
select distinct ISNULL(tp.linkid, 0) as linkid from tblOrderPayment tp where tp.EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)=0
),
pd as (
select linkid
 from t
)
select *,
(select sum(ISNULL(credit_card, 0)) from tblOrderPayment where LINKID = pd.linkid and EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)=0) as credit_card,
(select sum(ISNULL(cccost, 0)) from tblOrderPayment where LINKID = pd.linkid and EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)=0) as cccost
  from pd
 where  (select top 1 STATUSID from g_order where g_order.linkid=pd.linkid)!=5000
        ", con);


            }
            else if (advance_status == 1)
            {

                // Same query as the advance_status 0 case, with every Advance test flipped to !=0.
                cmd = new SqlCommand(@"

with t as (
select distinct ISNULL(tp.linkid, 0) as linkid from tblOrderPayment tp where tp.EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)!=0
),
pd as (
select linkid
 from t
)
select *,
(select sum(ISNULL(credit_card, 0)) from tblOrderPayment where LINKID = pd.linkid and EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)!=0) as credit_card,
(select sum(ISNULL(cccost, 0)) from tblOrderPayment where LINKID = pd.linkid and EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)!=0) as cccost
  from pd
 where  (select top 1 STATUSID from g_order where g_order.linkid=pd.linkid)!=5000
        ", con);

            }
            else
            {

                // Identical to the advance_status 0 query, so values other than 0 and 1 behave
                // like 0.
                cmd = new SqlCommand(@"

with t as (
select distinct ISNULL(tp.linkid, 0) as linkid from tblOrderPayment tp where tp.EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)=0
),
pd as (
select linkid
 from t
)
select *,
(select sum(ISNULL(credit_card, 0)) from tblOrderPayment where LINKID = pd.linkid and EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)=0) as credit_card,
(select sum(ISNULL(cccost, 0)) from tblOrderPayment where LINKID = pd.linkid and EndOfTheDayCount = @endoftheday and StatusType = @statustype and ISNULL(Advance,0)=0) as cccost
  from pd
 where  (select top 1 STATUSID from g_order where g_order.linkid=pd.linkid)!=5000
        ", con);

            }



            // One named parameter serves every occurrence of @endoftheday and @statustype in the
            // CTE and the subqueries.
            cmd.Parameters.AddWithValue("@endoftheday", endoftheday);
            cmd.Parameters.AddWithValue("@statustype", statustype);

            try
            {
                // The connection is already open, so Fill leaves it open. The finally closes it
                // whether Fill succeeds or throws.
                adp = new SqlDataAdapter(cmd);
                dtb = new DataTable();
                adp.Fill(dtb);
            }
            finally
            {
                cmd.Dispose();
                con.Close();
            }
            // The returned table is also stored in the shared dtb field. A later call assigns a
            // new table to the field and does not clear this one.
            return dtb;
        }
        /// <summary>
        /// Returns one row per card issuer with issuerId, AccNo, the card amount and the card fee.
        /// Amounts from the primary card columns (issuerId, Credit_Card, cccost) and the second
        /// card columns (issuerId2, Card2, cccost2) are combined. Only issuer ids 3 to 22 take
        /// part. advance_status selects the Advance filter as in
        /// Fetch_Voucher_Credit_Card_PaymentDetails, with values other than 0 and 1 acting as 0.
        /// </summary>
        public DataTable Fetch_Voucher_Each_Credit_Card_Amount_Details(int endoftheday, int statustype, int advance_status = 0)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            if (advance_status == 0)
            {

                // AccNo is the No of an active tblAccountSettings row whose Cardreferance equals
                // the issuer id as text, or 0 if there is none. UNION ALL followed by regrouping
                // merges one issuer's primary and second card totals. Example: issuer 5 with 300
                // and fee 6 as the primary card and 200 and fee 4 as the second card gives one row
                // with 500 and 10.
                cmd = new SqlCommand(@"
with cd1 as (
select issuerId,ISNULL((select top 1 No from tblAccountSettings where Cardreferance=Convert(varchar(50),ISNULL(issuerId,0)) and Active=1),0) as AccNo,SUM(ISNULL(Credit_Card,0)) as Credit_Card_Amount,SUM(ISNULL(cccost,0)) as cccost  from tblOrderPayment where EndOfTheDayCount=@endoftheday and StatusType=@statustype and ISNULL(Advance,0)=0 
and issuerId between 3 and 22 group by issuerId),
cd2 as (


select issuerId2 as issuerId,ISNULL((select top 1 No from tblAccountSettings where Cardreferance=Convert(varchar(50),ISNULL(issuerId2,0)) and Active=1),0) as AccNo,SUM(ISNULL(Card2,0)) as Credit_Card_Amount,SUM(ISNULL(cccost2,0)) as cccost from tblOrderPayment where EndOfTheDayCount=@endoftheday and StatusType=@statustype and ISNULL(Advance,0)=0  
and issuerId2 between 3 and 22 group by issuerId2)
,cd_ttl as (
select * from cd1 union all select * from cd2 
)
select issuerId,AccNo,SUM(ISNULL(Credit_Card_Amount,0)) as Credit_Card_Amount,SUM(cccost) as cccost  from cd_ttl group by issuerId,AccNo


        ", con);

            }
            else if (advance_status == 1)
            {

                // Same query with the Advance filter flipped to !=0 in both CTEs.
                cmd = new SqlCommand(@"
with cd1 as (
select issuerId,ISNULL((select top 1 No from tblAccountSettings where Cardreferance=Convert(varchar(50),ISNULL(issuerId,0)) and Active=1),0) as AccNo,SUM(ISNULL(Credit_Card,0)) as Credit_Card_Amount,SUM(ISNULL(cccost,0)) as cccost  from tblOrderPayment where EndOfTheDayCount=@endoftheday and StatusType=@statustype and ISNULL(Advance,0)!=0 
and issuerId between 3 and 22 group by issuerId),
cd2 as (


select issuerId2 as issuerId,ISNULL((select top 1 No from tblAccountSettings where Cardreferance=Convert(varchar(50),ISNULL(issuerId2,0)) and Active=1),0) as AccNo,SUM(ISNULL(Card2,0)) as Credit_Card_Amount,SUM(ISNULL(cccost2,0)) as cccost from tblOrderPayment where EndOfTheDayCount=@endoftheday and StatusType=@statustype and ISNULL(Advance,0)!=0  
and issuerId2 between 3 and 22 group by issuerId2)
,cd_ttl as (
select * from cd1 union all select * from cd2 
)
select issuerId,AccNo,SUM(ISNULL(Credit_Card_Amount,0)) as Credit_Card_Amount,SUM(cccost) as cccost  from cd_ttl group by issuerId,AccNo


        ", con);
            }
            else
            {
                // Identical to the advance_status 0 query.
                cmd = new SqlCommand(@"
with cd1 as (
select issuerId,ISNULL((select top 1 No from tblAccountSettings where Cardreferance=Convert(varchar(50),ISNULL(issuerId,0)) and Active=1),0) as AccNo,SUM(ISNULL(Credit_Card,0)) as Credit_Card_Amount,SUM(ISNULL(cccost,0)) as cccost  from tblOrderPayment where EndOfTheDayCount=@endoftheday and StatusType=@statustype and ISNULL(Advance,0)=0 
and issuerId between 3 and 22 group by issuerId),
cd2 as (


select issuerId2 as issuerId,ISNULL((select top 1 No from tblAccountSettings where Cardreferance=Convert(varchar(50),ISNULL(issuerId2,0)) and Active=1),0) as AccNo,SUM(ISNULL(Card2,0)) as Credit_Card_Amount,SUM(ISNULL(cccost2,0)) as cccost from tblOrderPayment where EndOfTheDayCount=@endoftheday and StatusType=@statustype and ISNULL(Advance,0)=0  
and issuerId2 between 3 and 22 group by issuerId2)
,cd_ttl as (
select * from cd1 union all select * from cd2 
)
select issuerId,AccNo,SUM(ISNULL(Credit_Card_Amount,0)) as Credit_Card_Amount,SUM(cccost) as cccost  from cd_ttl group by issuerId,AccNo


        ", con);
            }
            cmd.Parameters.AddWithValue("@endoftheday", endoftheday);
            cmd.Parameters.AddWithValue("@statustype", statustype);

            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            // This method has no try/finally. Close below runs only if Fill returns normally.
            adp.Fill(dtb);

            cmd.Dispose();
            con.Close();
            return dtb;
        }
        /// <summary>
        /// Returns the Name of the active tblAccountSettings row whose Cardreferance equals the
        /// argument. If the lookup throws, it returns the fixed default text set below.
        /// </summary>
        public string POS_Voucher_Each_Credit_Card_Note(string _Cardreferance)
        {
            ex_stat = 0;
            // This default covers the DBNull and exception paths.
            string ret = "Kredittkort";
            cmd = new SqlCommand();
            try
            {
                // Here the connection is created and opened inside the try, so a connection
                // failure also returns the default instead of propagating.
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                // isnull(Name,'') makes a matching row with a NULL Name return an empty string,
                // not the default.
                cmd.CommandText = "select top 1 isnull(Name,'') as [Name] from tblAccountSettings where Cardreferance=@Cardreferance and Active=1";
                cmd.Connection = con;
                cmd.Parameters.AddWithValue("@Cardreferance", _Cardreferance);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    ret = "Kredittkort";
                }
                else
                {
                    // The query runs again to read the value. Convert.ToString turns the scalar
                    // into the returned name.
                    ret = Convert.ToString(cmd.ExecuteScalar());
                }
            }
            catch
            {
                ret = "Kredittkort";
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return ret;
        }
        /// <summary>
        /// Sets STATUS to 0 on Site_Activities_Details rows whose ACT_ID equals the argument,
        /// inside a transaction. It returns the number of rows changed, or -1 when the update
        /// throws before ex_stat is assigned.
        /// </summary>
        public int Update_Site_Activities_Details(string _actid)
        {
            // -1 is preset so that the catch path has a failure value to return.
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // Opening and BeginTransaction run outside the try, so failures there propagate with
            // no rollback attempt.
            trans = con.BeginTransaction();
            try
            {
                cmd = new SqlCommand("UPDATE  Site_Activities_Details set STATUS=0 where ACT_ID=@ACT_ID", con, trans);
                // A null id is sent as an empty string, so it only matches rows whose ACT_ID is
                // ''.
                cmd.Parameters.AddWithValue("@ACT_ID", _actid ?? string.Empty);
                ex_stat = cmd.ExecuteNonQuery();
                // Commit comes before the cleanup calls, so the update is kept even if closing
                // later throws.
                trans.Commit();
                con.Close();
                con.Dispose();
                cmd.Dispose();
                return ex_stat;
            }
            catch
            {
                // Rollback undoes the update. If Rollback itself throws, that exception escapes
                // this catch.
                trans.Rollback();
                con.Close();
                con.Dispose();
                return ex_stat;
            }
        }
        /// <summary>
        /// Sets STATUS to 0 on every row whose SECTION matches the argument without regard to case.
        /// Both sides are lowercased, by LOWER in SQL and ToLower in C#. Returns the rows changed,
        /// 0 when nothing matched, or -1 on any error.
        /// </summary>
        public int Update_Site_Activities_Details_Section(string _section)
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
                cmd.CommandText = "UPDATE  Site_Activities_Details set STATUS=0 where LOWER(SECTION)=@SECTION";
                // A null _section throws here inside the try, so the method returns -1 rather than
                // throwing.
                cmd.Parameters.AddWithValue("@SECTION", _section.ToLower());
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
        /// Like Update_Site_Activities_Details_Section, but a row must also match ACTION without
        /// regard to case. A null section or action ends in -1.
        /// </summary>
        public int Update_Site_Activities_Details_Section_With_Action(string _section, string _action)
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
                cmd.CommandText = "UPDATE  Site_Activities_Details set STATUS=0 where LOWER(SECTION)=@SECTION and LOWER(ACTION)=@ACTION";
                cmd.Parameters.AddWithValue("@SECTION", _section.ToLower());
                cmd.Parameters.AddWithValue("@ACTION", _action.ToLower());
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
        /// Sets STATUS to 0 where both SECTION_ID and USERID match the arguments without regard to
        /// case. Both are compared as lowercased strings, a null argument gives -1, and otherwise
        /// the result is the number of rows changed.
        /// </summary>
        public int Update_Site_Activities_Details_SectionId_With_UserId(string _sectionid, string _userid)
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
                cmd.CommandText = "UPDATE  Site_Activities_Details set STATUS=0 where LOWER(SECTION_ID)=@SECTION_ID and LOWER(USERID)=@USERID";
                cmd.Parameters.AddWithValue("@SECTION_ID", _sectionid.ToLower());
                cmd.Parameters.AddWithValue("@USERID", _userid.ToLower());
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
        /// Besides returning rows, this call writes to g_order, with no transaction around the
        /// update and the select.
        /// </summary>
        public DataTable Fetch_POS_Order_Listing_for_Voucher(int _end_of_day_count)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // The batch first copies Online_Order_Number into an empty Online_Reference for orders
            // with a nonzero INVOICEID. Only orders whose linkid appears among the ONLINE_LINKID
            // values of orders paid in this day count are touched. The select then lists distinct
            // ONLINE_LINKID, LINKID, ORDERID and Online_Reference for the orders paid in the
            // count. Because the update runs first, copied references show up in the listing.
            // Example: an order with linkid 10 and ONLINE_LINKID 10 is updated and then listed
            // with its new reference.
            cmd = new SqlCommand(@"

update g_order set Online_Reference=Online_Order_Number where ISNULL(INVOICEID,0)!=0 and ISNULL(Online_Order_Number,'')!='' 
and ISNULL(Online_Reference,'')=''
and linkid in (
select distinct o.ONLINE_LINKID from tblOrderPayment t join G_ORDER o on t.linkid=o.linkid  
  where t.EndOfTheDayCount=@EndOfTheDayCount)

select distinct o.ONLINE_LINKID, o.LINKID,o.ORDERID,IsNULL((select Online_Reference  from G_order where G_Order.linkid=t.linkid),'')
 as Online_Reference  from tblOrderPayment t join G_ORDER o on t.linkid=o.linkid  
  where t.EndOfTheDayCount= @EndOfTheDayCount", con);

            cmd.Parameters.AddWithValue("@EndOfTheDayCount", _end_of_day_count);

            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            // The update produces no result set, so Fill loads the select's rows into the table.
            adp.Fill(dtb);

            cmd.Dispose();
            con.Close();
            con.Dispose();
            return dtb;
        }
        /// <summary>
        /// Returns Online_Reference from one G_ORDER row whose LINKID or ONLINE_LINKID equals the
        /// argument. When several rows match, top 1 without ORDER BY does not fix which one
        /// answers.
        /// </summary>
        public string Get_Online_Reference_From_G_Order(int _ord_linkid)
        {
            ex_stat = 0;
            string ret = "";
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                // Open sits outside the try, so a connection failure propagates instead of
                // returning an empty string.
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                cmd.CommandText = "select top 1 isnull(Online_Reference,'') as Online_Reference from G_ORDER where (LINKID=@LINKID or ONLINE_LINKID=@LINKID)";
                cmd.Parameters.AddWithValue("@LINKID", _ord_linkid);
                cmd.Connection = con;
                // A NULL reference becomes '' in SQL. When no row matches, ExecuteScalar gives
                // null, which Convert.ToString also turns into an empty string, so an empty result
                // can mean either case.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    ret = "";
                }
                else
                {
                    ret = Convert.ToString(cmd.ExecuteScalar());
                }
            }
            catch
            {
                // Query errors are swallowed and give the same empty string as a missing
                // reference.
                ret = "";
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }
            return ret;
        }
        #endregion
    }
}
