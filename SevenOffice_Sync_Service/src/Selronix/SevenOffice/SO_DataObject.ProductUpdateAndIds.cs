/*
 * Writes one product's changes into the local G_ tables and looks up the key values needed around
 * such writes. The main update runs its product, web-info, price and stock statements on one
 * connection inside one transaction, so they commit or roll back together. Each lookup opens its
 * own connection, runs one query and returns a plain number or table, with most of them turning a
 * failed query into 0 or an empty table. Every method stores its connection and command in fields
 * of the class, and each call replaces them.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Updates a product and, depending on the two action flags, inserts or updates its current
        /// price and its stock row. It returns the row count of the last statement that set
        /// ex_stat, or -1 on any failure. For example, with price_action_stat 1 and
        /// stock_action_stat 0 the stock insert leaves ex_stat alone, so the price update's count
        /// is returned. With both flags 0, the web-info count is returned.
        /// </summary>
        public int Update_Product_Conditional_On_Pk_ProdId_New(string _prodid, string _desc, int _show_web, int _inactive_status, string _eancode, string _webinfo, string _entended_web_info, string prc, int _pk_id, string _prd_in_price, int pk_prcid, int price_action_stat, int prd_group_id, int prd_group_id_2, int prd_group_id_3, int prd_group_id_4, int store_id, int pk_stock_id, string stock, int stock_action_stat,string _Online_Reference)
        {


            // -1 is both the starting value and the failure result, so a caller cannot tell a
            // rollback from an early failure.
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // Gives cmd a value before the try, so the finally block always has a command to
            // dispose.
            cmd = new SqlCommand();
            // Every statement below takes this transaction, so a failed price or stock step also
            // undoes the product and web-info changes.
            trans = con.BeginTransaction();
            try
            {
                // Only a product row whose stored Online_Reference is already non-empty is
                // changed. If the reference is null or empty, ex_stat becomes 0 here, but the
                // web-info, price and stock steps still run for the same _pk_id.
                cmd = new SqlCommand("UPDATE  G_PROD set PRODID=@PRODID, Online_Reference=@Online_Reference, [DESC]=@DESC,EANCODE=@EANCODE,DATA21=@DATA21,DATA21B=@DATA21B,DATA21C=@DATA21C,DATA21D=@DATA21D,INACTIVE=@INACTIVE where PK_PRODID=@PK_PRODID and ISNULL(Online_Reference,'')!=''", con, trans);
                SqlParameter j1 = new SqlParameter("@PK_PRODID", SqlDbType.Int, 9);
                j1.Value = _pk_id;
                cmd.Parameters.Add(j1);
                SqlParameter j2 = new SqlParameter("@PRODID", SqlDbType.VarChar, 50);
                j2.Value = _prodid;
                cmd.Parameters.Add(j2);
                SqlParameter j3 = new SqlParameter("@DESC", SqlDbType.VarChar, 60);
                j3.Value = _desc;
                cmd.Parameters.Add(j3);
                SqlParameter j4 = new SqlParameter("@EANCODE", SqlDbType.VarChar, 50);
                j4.Value = _eancode;
                cmd.Parameters.Add(j4);
                SqlParameter j6 = new SqlParameter("@INACTIVE", SqlDbType.Bit, 1);
                j6.Value = _inactive_status;
                cmd.Parameters.Add(j6);
                // DATA21 has no -1 rule, so a primary group of -1 is stored as -1, unlike the
                // three groups below.
                SqlParameter p1 = new SqlParameter("@DATA21", SqlDbType.Int, 9);
                p1.Value = prd_group_id;
                cmd.Parameters.Add(p1);
                SqlParameter p2 = new SqlParameter("@DATA21B", SqlDbType.Int, 9);
                // -1 means no secondary group and is written as NULL. For example, prd_group_id_2
                // = -1 gives DATA21B NULL, and 7 gives 7.
                if (prd_group_id_2 == -1)
                {
                    p2.Value = DBNull.Value;
                }
                else
                {
                    p2.Value = prd_group_id_2;
                }

                cmd.Parameters.Add(p2);
                SqlParameter p3 = new SqlParameter("@DATA21C", SqlDbType.Int, 9);
                if (prd_group_id_3 == -1)
                {
                    p3.Value = DBNull.Value;
                }
                else
                {
                    p3.Value = prd_group_id_3;
                }
                cmd.Parameters.Add(p3);
                SqlParameter p4 = new SqlParameter("@DATA21D", SqlDbType.Int, 9);
                if (prd_group_id_4 == -1)
                {
                    p4.Value = DBNull.Value;
                }
                else
                {
                    p4.Value = prd_group_id_4;
                }
                cmd.Parameters.Add(p4);

                SqlParameter j13 = new SqlParameter("@Online_Reference", SqlDbType.VarChar, 50);
                j13.Value = _Online_Reference;
                cmd.Parameters.Add(j13);
                
                ex_stat = cmd.ExecuteNonQuery();

                // A size of -1 makes both parameters nvarchar(max). No web row is inserted when
                // none exists for the product, so the count can be 0.
                cmd = new SqlCommand("UPDATE  G_PRODONWEB set WEBINFO=@WEBINFO,WEBINFODETAILED=@WEBINFODETAILED where FK_PRODID=" + _pk_id.ToString(), con, trans);
                SqlParameter j7 = new SqlParameter("@WEBINFO", SqlDbType.NVarChar, -1);
                j7.Value = _webinfo;
                cmd.Parameters.Add(j7);
                SqlParameter j8 = new SqlParameter("@WEBINFODETAILED", SqlDbType.NVarChar, -1);
                j8.Value = _entended_web_info;
                cmd.Parameters.Add(j8);
                ex_stat = cmd.ExecuteNonQuery();
                
                // A price_action_stat of 0 inserts a new price row; any other value updates the
                // price row valid now. The insert does not set ex_stat, so after it the return
                // value still holds the web-info row count.
                if (price_action_stat == 0)
                {

                    

                        // The new price row takes the caller's pk_prcid as its key, starts now and
                        // has no end date. This lets the current-price updates below match it
                        // later through PRICE_TO IS NULL.
                        cmd = new SqlCommand("INSERT INTO G_PRICE([PK_PRICEID],[FK_PRODUCT],[PRICE_FROM],[PRICE_TO],[PRICEOUT],[TIMESTAMP],[DeletedStatus],[SynDatetime],[RECOUT],[PRICEIN]) VALUES(@PK_PRICEID,@FK_PRODUCT,@PRICE_FROM,@PRICE_TO,@PRICEOUT,@TIMESTAMP2,@DeletedStatus2,@SynDatetime2,@RECOUT,@PRICEIN)", con, trans);
                        SqlParameter p11 = new SqlParameter("@PK_PRICEID", SqlDbType.Int, 9);
                        p11.Value = pk_prcid;
                        cmd.Parameters.Add(p11);
                        SqlParameter p12 = new SqlParameter("@FK_PRODUCT", SqlDbType.Int, 9);
                        p12.Value = _pk_id;
                        cmd.Parameters.Add(p12);
                        SqlParameter p13 = new SqlParameter("@PRICE_FROM", SqlDbType.DateTime, 9);
                        p13.Value = DateTime.Now;
                        cmd.Parameters.Add(p13);
                        SqlParameter p14 = new SqlParameter("@PRICE_TO", SqlDbType.DateTime, 9);
                        p14.Value = DBNull.Value;
                        cmd.Parameters.Add(p14);
                        SqlParameter p15 = new SqlParameter("@PRICEOUT", SqlDbType.Money, 16);
                        // Convert.ToDecimal parses with the current culture, so a decimal
                        // separator that doesn't match it throws. That rolls back the whole update
                        // and returns -1.
                        p15.Value = Convert.ToDecimal(prc);
                        cmd.Parameters.Add(p15);
                        SqlParameter p16 = new SqlParameter("@PRICEIN", SqlDbType.Money, 16);
                        p16.Value = Convert.ToDecimal(_prd_in_price);
                        cmd.Parameters.Add(p16);
                        SqlParameter p17 = new SqlParameter("@RECOUT", SqlDbType.Money, 16);
                        p17.Value = 0;
                        cmd.Parameters.Add(p17);
                        SqlParameter p18 = new SqlParameter("@TIMESTAMP2", SqlDbType.VarChar, 50);
                        p18.Value = DBNull.Value;
                        cmd.Parameters.Add(p18);
                        SqlParameter p19 = new SqlParameter("@DeletedStatus2", SqlDbType.Int, 9);
                        p19.Value = DBNull.Value;
                        cmd.Parameters.Add(p19);
                        SqlParameter p20 = new SqlParameter("@SynDatetime2", SqlDbType.DateTime, 9);
                        p20.Value = DateTime.Now;
                        cmd.Parameters.Add(p20);
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();

                }
                else if (price_action_stat == 1)
                {
                    // Only the price row valid now is changed, so expired and future-dated rows
                    // keep their prices.
                    cmd = new SqlCommand("UPDATE  G_price set PRICEOUT=@PRICEOUT,PRICEIN=@PRICEIN where FK_PRODUCT=" + _pk_id.ToString() + " and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))", con, trans);
                    SqlParameter p15 = new SqlParameter("@PRICEOUT", SqlDbType.Money, 16);
                    p15.Value = Convert.ToDecimal(prc);
                    cmd.Parameters.Add(p15);
                    SqlParameter p16 = new SqlParameter("@PRICEIN", SqlDbType.Money, 16);
                    p16.Value = Convert.ToDecimal(_prd_in_price);
                    cmd.Parameters.Add(p16);
                    ex_stat = cmd.ExecuteNonQuery();
                }
                else
                {
                    // Any value other than 0 or 1 runs the same current-price update as 1.
                    cmd = new SqlCommand("UPDATE  G_price set PRICEOUT=@PRICEOUT,PRICEIN=@PRICEIN where FK_PRODUCT=" + _pk_id.ToString() + " and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))", con, trans);
                    SqlParameter p15 = new SqlParameter("@PRICEOUT", SqlDbType.Money, 16);
                    p15.Value = Convert.ToDecimal(prc);
                    cmd.Parameters.Add(p15);
                    SqlParameter p16 = new SqlParameter("@PRICEIN", SqlDbType.Money, 16);
                    p16.Value = Convert.ToDecimal(_prd_in_price);
                    cmd.Parameters.Add(p16);
                    ex_stat = cmd.ExecuteNonQuery();
                }

                // A stock_action_stat of 0 inserts an active stock link for store_id under the
                // caller's pk_stock_id. Any other value updates existing links.
                if (stock_action_stat == 0)
                {
                    


                    cmd = new SqlCommand("INSERT INTO G_STORELINK([PK_LINKID],[FK_PRODUCT],[FK_STORE],[STOCK],[INACTIVE],[TIMESTAMP],[DeletedStatus],[SynDatetime]) VALUES(@PK_LINKID,@STOCK_FK_PRODUCT,@FK_STORE,@STOCK,@STOCK_INACTIVE,@TIMESTAMP5,@DeletedStatus5,@SynDatetime5)", con, trans);
                    SqlParameter p21 = new SqlParameter("@PK_LINKID", SqlDbType.Int, 9);
                    p21.Value = pk_stock_id;
                    cmd.Parameters.Add(p21);
                    SqlParameter p22 = new SqlParameter("@STOCK_FK_PRODUCT", SqlDbType.Int, 9);
                    p22.Value = _pk_id;
                    cmd.Parameters.Add(p22);
                    SqlParameter p23 = new SqlParameter("@FK_STORE", SqlDbType.Int, 9);
                    p23.Value = store_id;
                    cmd.Parameters.Add(p23);
                    SqlParameter p24 = new SqlParameter("@STOCK", SqlDbType.Decimal, 8);
                    p24.Value = Convert.ToDecimal(stock);
                    cmd.Parameters.Add(p24);
                    SqlParameter p25 = new SqlParameter("@STOCK_INACTIVE", SqlDbType.Bit, 1);
                    p25.Value = 0;
                    cmd.Parameters.Add(p25);
                    SqlParameter p26 = new SqlParameter("@TIMESTAMP5", SqlDbType.VarChar, 50);
                    p26.Value = DBNull.Value;
                    cmd.Parameters.Add(p26);
                    SqlParameter p27 = new SqlParameter("@DeletedStatus5", SqlDbType.Int, 9);
                    p27.Value = DBNull.Value;
                    cmd.Parameters.Add(p27);
                    SqlParameter p28 = new SqlParameter("@SynDatetime5", SqlDbType.DateTime, 9);
                    p28.Value = DateTime.Now;
                    cmd.Parameters.Add(p28);
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                    
                }
                else
                {
                    // The update matches on product only, so every store link of the product gets
                    // the same stock, and store_id is not used.
                    cmd = new SqlCommand("UPDATE G_STORELINK set STOCK=@STOCK where FK_PRODUCT=" + _pk_id.ToString(), con, trans);
                    SqlParameter p24 = new SqlParameter("@STOCK", SqlDbType.Decimal, 8);
                    p24.Value = Convert.ToDecimal(stock);
                    cmd.Parameters.Add(p24);
                    ex_stat = cmd.ExecuteNonQuery();
                }



                // Nothing is saved until this commit. It runs only if all earlier statements
                // succeeded.
                trans.Commit();

            }
            catch
            {
                // Any exception, including a failed decimal parse, undoes every statement and is
                // not passed on. The caller sees only -1.
                trans.Rollback();
                ex_stat = -1;
            }
            finally
            {
                con.Close();
                con.Dispose();
                cmd.Dispose();
            }

            // 0 is a valid result here, for example when the last statement matched no rows. It
            // does not signal failure.
            return ex_stat;

        }


        /// <summary>
        /// Returns the highest PK_PRICEID stored for the product, or 0 when it has none. MAX over
        /// no rows yields NULL, and COALESCE turns that into 0. A query error also gives 0, but a
        /// failure to open the connection reaches the caller.
        /// </summary>
        public int Get_PriceId(int fk_product_id)
        {
            int c = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select top 1  COALESCE(MAX(isnull(PK_PRICEID,0)), 0) as PK_PRICEID    from G_PRICE where FK_PRODUCT=@FK_PRODUCT", con);
                cmd.Parameters.AddWithValue("@FK_PRODUCT", fk_product_id);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    c = 0;
                }
                else
                {
                    // The scalar query is run a second time to read the value, so the database is
                    // queried twice.
                    c = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                c = 0;
                con.Close();
                con.Dispose();
            }
            return c;
        }

        public double Get_Product_Price(int pk_prcid)
        {
            // Resets the shared ex_stat to 0, although this method never sets it again.
            ex_stat = 0;
            double c = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                cmd.CommandText = "select top 1 isnull(PRICEOUT,0) as [PRICEOUT] from G_PRICE where PK_PRICEID=@PK_PRICEID";
                cmd.Connection = con;
                cmd.Parameters.AddWithValue("@PK_PRICEID", pk_prcid);

                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    c = 0;
                }
                else
                {
                    c = Convert.ToDouble(cmd.ExecuteScalar());

                }

            }
            catch
            {
                c = 0;
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return c;
        }


        /// <summary>
        /// Returns the highest PK_LINKID in G_STORELINK for the product, or 0 when it has none or
        /// the query fails. The store itself plays no part, despite the method name.
        /// </summary>
        public int Get_StoreId(int fk_product_id)
        {
            int c = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select top 1  COALESCE(MAX(isnull(PK_LINKID,0)), 0) as PK_LINKID    from G_STORELINK where FK_PRODUCT=@FK_PRODUCT", con);
                cmd.Parameters.AddWithValue("@FK_PRODUCT", fk_product_id);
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
                c = 0;
                con.Close();
                con.Dispose();
            }
            return c;
        }

        /// <summary>
        /// Computes the next customer number as the largest CUSTID plus one. For example, CUSTIDs 5
        /// and 12 give 13, and an empty G_CONTAC gives 1.
        /// </summary>
        public int Get_Contac_New_Custid()
        {
            int c = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // Unlike the other lookups, this one has no catch block, so database errors reach the
            // caller.
            try
            {
                cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(CUSTID,0)), 0) + 1  as CUSTID   from G_CONTAC", con);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    // -1 comes back only if the scalar is DBNull. COALESCE keeps the sum non-null
                    // when the table is empty.
                    c = -1;
                }
                else
                {
                    c = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return c;
        }

        /// <summary>
        /// Finds the CONTID of the contact whose CUSTID, converted to text, equals the given
        /// string. For example, "42" matches CUSTID 42, but " 42" does not. No match, a NULL CONTID
        /// or an error all return 0. If several rows match, TOP 1 has no ORDER BY, so which one is
        /// returned is not fixed.
        /// </summary>
        public int Get_ContacId_On_SO_ExternalId(string _externalid)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1 CONTID from G_CONTAC where Convert(varchar(50),CUSTID)=@CUSTID", con);
            cmd.Parameters.AddWithValue("@CUSTID", _externalid);
            int returnValue;
            try
            {
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    returnValue = 0;
                }
                else
                {
                    returnValue = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch
            {
                returnValue = 0;
            }
            finally
            {
                cmd.Dispose();

                con.Close();
                con.Dispose();

            }

            return returnValue;
        }

        /// <summary>
        /// Returns the distinct linkid values from tblOrderPayment for one end-of-day count, as a
        /// one-column table. An error returns an empty table instead of any partly filled one.
        /// </summary>
        public DataTable Fetch_LinkIds_Vouchers(int end_of_the_day_count)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            dtb = new DataTable();
            cmd = new SqlCommand();
            cmd.Connection = con;
            try
            {
                cmd.CommandText = "select distinct linkid from tblOrderPayment where  EndOfTheDayCount=@EndOfTheDayCount";
                cmd.Parameters.AddWithValue("@EndOfTheDayCount",end_of_the_day_count);
                adp = new SqlDataAdapter(cmd);
                adp.Fill(dtb);
            }
            catch (Exception)
            {
                // A fresh table replaces the shared dtb, so no rows filled before the error are
                // returned.
                dtb = new DataTable();
            }
            finally
            {
                cmd.Dispose();
                con.Close();
            }

            return dtb;
        }



    }
}
