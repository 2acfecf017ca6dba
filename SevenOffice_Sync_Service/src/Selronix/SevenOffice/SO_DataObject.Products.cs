/*
 * Reads product and product-group rows from a SQL Server database for a webshop sync, writes
 * external ids, texts and prices back, and keeps per-kind last-sync timestamps in text files. Each
 * database method opens a new SqlConnection from ConnectionString into the shared con field. It
 * reuses the shared cmd, adp, dtb, trans and ex_stat fields and closes the connection before
 * returning, so calls on one instance must not overlap. The product listings return one DataTable
 * row per product with current prices, VAT rate, up to four group descriptions, unit and summed
 * stock. The update methods run in a transaction and return the affected-row count of their last
 * UPDATE, with -1 as the usual failure value. Get_ProductGroup_Conditional_On_PkId walks the
 * PARENTID chain to build a root-first group path of up to four levels.
 */
using System;
using System.Data;
using System.Data.SqlClient;
namespace Selronix.SevenOffice
{
	internal partial class SO_DataObject
	{
		#region For Product Listing

        /// <summary>
        /// Returns products for the webshop. Passing -1 gives every product whose Online_Reference
        /// is NULL or empty; any other value gives the product with that PK_PRODID, whether linked
        /// or not. Unset DATA21 to DATA21D columns come back as -1 and unmatched group descriptions
        /// as ''. Vatrate, CodingId, UnitId and UnitName have no ISNULL, so they come back as
        /// DBNull when nothing matches, and callers must test for that. StockBalance sums STOCK
        /// over all of the product's G_STORELINK rows and is 0 when there are none.
        /// </summary>
        public DataTable Fetch_Webshop_Product_Listing(int _pk_prodid)
        {
            // A newly created connection starts closed, so Open always runs here.
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // -1 selects the unlinked set. After Update_Product_Pk_Id_Conditional_On_SO_Id writes
            // an Online_Reference for a product, this branch no longer returns it.
            if (_pk_prodid == -1)
            {
                // NetPrice, PRICEIN and GrossPrice take a price row that is valid now, where
                // PRICE_FROM is in the past and PRICE_TO is either in the future or open. Gross is
                // net plus net times vatrate/100, so a net of 100 at a rate of 25 gives 125. A
                // missing price or missing rate makes the sum NULL, and ISNULL then turns it into
                // 0.
                cmd = new SqlCommand("select PK_PRODID, ISNULL(Online_Reference,'') as Online_Reference,PRODID,EANCODE,[DESC],SHOWGBAWEB,VATCODEID,ISNULL(DATA21,-1) as DATA21,ISNULL(DATA21B,-1) as DATA21B,ISNULL(DATA21C,-1) as DATA21C,ISNULL(DATA21D,-1) as DATA21D,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21),'') as ProductGroup_DATA21,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21B),'') as ProductGroup_DATA21B,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21C),'') as ProductGroup_DATA21C,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21D),'') as ProductGroup_DATA21D,WEIGHT,(Select top 1 vatrate from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID) as Vatrate,PACKUNIT,INACTIVE,\r\nISNULL((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))),0) as NetPrice,\r\nISNULL((select top 1 PRICEIN from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))),0) as PRICEIN,\r\n\r\n\r\nISNULL(((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL)))+((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL)))* (select top 1 vatrate from g_vatcode where vatcodeid=G_PROD.VATCODEID) /100)),0) as GrossPrice,(select top 1 Online_Reference   from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID and G_VATCODE.Online_Reference!='') as CodingId,(select top 1 Online_Reference   from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitId ,(select top 1 DESCR     from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitName,ISNULL((select top 1 SUM(STOCK)  from G_STORELINK where G_STORELINK.FK_PRODUCT=G_PROD.PK_PRODID),0) as StockBalance from  G_PROD where ISNULL(G_PROD.Online_Reference,'')=''", con);
            }
            else
            {
                // The column list is the same as in the branch above; only the WHERE differs. An
                // id with no matching product gives an empty table, not an exception.
                cmd = new SqlCommand("select PK_PRODID, ISNULL(Online_Reference,'') as Online_Reference,PRODID,EANCODE,[DESC],SHOWGBAWEB,VATCODEID,ISNULL(DATA21,-1) as DATA21,ISNULL(DATA21B,-1) as DATA21B,ISNULL(DATA21C,-1) as DATA21C,ISNULL(DATA21D,-1) as DATA21D,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21),'') as ProductGroup_DATA21,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21B),'') as ProductGroup_DATA21B,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21C),'') as ProductGroup_DATA21C,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21D),'') as ProductGroup_DATA21D,WEIGHT,(Select top 1 vatrate from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID) as Vatrate,PACKUNIT,INACTIVE,\r\nISNULL((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))),0) as NetPrice,\r\nISNULL((select top 1 PRICEIN from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))),0) as PRICEIN,\r\n\r\n\r\nISNULL(((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL)))+((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL)))* (select top 1 vatrate from g_vatcode where vatcodeid=G_PROD.VATCODEID) /100)),0) as GrossPrice,(select top 1 Online_Reference   from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID and G_VATCODE.Online_Reference!='') as CodingId,(select top 1 Online_Reference   from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitId ,(select top 1 DESCR     from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitName,ISNULL((select top 1 SUM(STOCK)  from G_STORELINK where G_STORELINK.FK_PRODUCT=G_PROD.PK_PRODID),0) as StockBalance from  G_PROD where G_PROD.PK_PRODID=" + _pk_prodid.ToString(), con);
            }
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            // The finally block disposes the command and closes the connection even when Fill
            // throws. The exception still reaches the caller.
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
            // dtb is a shared field, and the next fetch on this instance points it at a new table.
            // The table returned here stays with the caller.
            return dtb;
        }

        /// <summary>
        /// Looks a product up by its PRODID text and returns the same column set as the other
        /// listings. Unlike them, the price subqueries here have no date window and no ordering:
        /// NetPrice, PRICEIN and GrossPrice come from a top 1 over all of the product's G_PRICE
        /// rows. When a product has several price rows, which one is used is not fixed.
        /// </summary>
        public DataTable Fetch_Webshop_Product_Listing_On_ProdId(string _prodid)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select PK_PRODID, ISNULL(Online_Reference,'') as Online_Reference,PRODID,EANCODE,[DESC],SHOWGBAWEB,VATCODEID,ISNULL(DATA21,-1) as DATA21,ISNULL(DATA21B,-1) as DATA21B,ISNULL(DATA21C,-1) as DATA21C,ISNULL(DATA21D,-1) as DATA21D,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21),'') as ProductGroup_DATA21,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21B),'') as ProductGroup_DATA21B,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21C),'') as ProductGroup_DATA21C,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21D),'') as ProductGroup_DATA21D,WEIGHT,(Select top 1 vatrate from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID) as Vatrate,PACKUNIT,INACTIVE,ISNULL((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID),0) as NetPrice,ISNULL((select top 1 PRICEIN from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID),0) as PRICEIN,ISNULL(((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID)+((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID)* (select top 1 vatrate from g_vatcode where vatcodeid=G_PROD.VATCODEID) /100)),0) as GrossPrice,(select top 1 Online_Reference   from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID and G_VATCODE.Online_Reference!='') as CodingId,(select top 1 Online_Reference   from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitId ,(select top 1 DESCR     from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitName,ISNULL((select top 1 SUM(STOCK)  from G_STORELINK where G_STORELINK.FK_PRODUCT=G_PROD.PK_PRODID),0) as StockBalance from  G_PROD where G_PROD.PRODID=@PRODID", con);
            // A null code is sent as DBNull. In SQL, PRODID = NULL is never true, so a null
            // argument yields an empty table.
            cmd.Parameters.AddWithValue("@PRODID", (object)_prodid ?? DBNull.Value);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return dtb;
        }

        /// <summary>
        /// Returns the short and detailed web texts of one product for one website, with NULL
        /// turned into ''. The table has no rows when G_PRODONWEB holds no row for that product and
        /// website pair.
        /// </summary>
        public DataTable Fetch_Product_Description(int _pk_prodid, int _websiteid)
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select ISNULL(WEBINFO,'') as WEBINFO,ISNULL(WEBINFODETAILED,'') as WEBINFODETAILED from G_PRODONWEB where FK_PRODID=@FK_PRODID and FK_WEBSITEID=@FK_WEBSITEID", con);
            cmd.Parameters.AddWithValue("@FK_PRODID", _pk_prodid);
            cmd.Parameters.AddWithValue("@FK_WEBSITEID", _websiteid);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return dtb;
        }

        /// <summary>
        /// Returns the group id if a G_PRODGROUP row with it exists, otherwise -1. MAX over zero
        /// rows gives NULL and COALESCE maps it to -1, so the query always yields exactly one
        /// value. For example, asking for 7 returns 7 when that group exists and -1 when it does
        /// not.
        /// </summary>
        public Int32 Check_ProductGroup_Conditional_On_ProductgroupId(Int32 _product_group_id)
        {
            Int32 _val = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PK_ID,-1)), -1)  as PK_ID   from G_PRODGROUP where PK_ID=@PK_ID", con);
            cmd.Parameters.AddWithValue("@PK_ID", _product_group_id);
            // The scalar query runs once for this DBNull test and again to read the value. Each
            // run opens no new connection; both use the one opened above.
            if (!Convert.IsDBNull(cmd.ExecuteScalar()))
            {
                _val = Convert.ToInt32(cmd.ExecuteScalar());
            }
            else
            {
                _val = -1;
            }
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return _val;
        }

        /// <summary>
        /// Finds a group by exact description match. If several groups share the description, MAX
        /// picks the highest id: names on ids 3 and 8 return 8. No match returns -1.
        /// </summary>
        public Int32 Check_ProductGroup_Conditional_On_ProductgroupName(string _product_group_name)
        {
            Int32 _val = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PK_ID,-1)), -1)  as PK_ID   from G_PRODGROUP where [DESCRIPTION]=@DESCRIPTION", con);
            cmd.Parameters.AddWithValue("@DESCRIPTION", _product_group_name);
            if (!Convert.IsDBNull(cmd.ExecuteScalar()))
            {
                _val = Convert.ToInt32(cmd.ExecuteScalar());
            }
            else
            {
                _val = -1;
            }
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return _val;
        }

        /// <summary>
        /// Builds a four-slot, root-first path of group ids ending at the given group, padding
        /// unused slots with -1. Each step reads PARENTID, with NULL or a missing row becoming -1,
        /// and stops at the first -1. Example: group 12 has parent 5, 5 has parent 1, and 1 has
        /// none, which gives [1, 5, 12, -1]. A group without a parent, or an id that does not
        /// exist, gives [id, -1, -1, -1].
        /// </summary>
        public Int32[] Get_ProductGroup_Conditional_On_PkId(Int32 _product_group_pk_id)
        {
            Int32 _val;
            Int32[] _data = new Int32[4];
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PARENTID,-1)), -1)  as PARENTID   from G_PRODGROUP where PK_ID=@PK_ID", con);
            cmd.Parameters.AddWithValue("@PK_ID", _product_group_pk_id);
            if (!Convert.IsDBNull(cmd.ExecuteScalar()))
            {
                _val = Convert.ToInt32(cmd.ExecuteScalar());
            }
            else
            {
                _val = -1;
            }
            // No parent, so the given group is itself the root and fills slot 0.
            if (_val == -1)
            {
                _data[0] = _product_group_pk_id;
                _data[1] = -1;
                _data[2] = -1;
                _data[3] = -1;
            }
            else if (_val != -1)
            {
                // The parent found is held as the second-level id. _val is reset so that a failed
                // next lookup cannot reuse the old parent.
                Int32 _level_2_id = _val;
                _val = -1;
                cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PARENTID,-1)), -1)  as PARENTID   from G_PRODGROUP where PK_ID=@PK_ID", con);
                cmd.Parameters.AddWithValue("@PK_ID", _level_2_id);
                if (!Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    _val = Convert.ToInt32(cmd.ExecuteScalar());
                }
                else
                {
                    _val = -1;
                }
                if (_val == -1)
                {
                    // Two-level chain: the parent is the root and the given group sits below it.
                    _data[0] = _level_2_id;
                    _data[1] = _product_group_pk_id;
                    _data[2] = -1;
                    _data[3] = -1;
                }
                else
                {
                    Int32 _level_1_id = _val;
                    _val = -1;
                    cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PARENTID,-1)), -1)  as PARENTID   from G_PRODGROUP where PK_ID=@PK_ID", con);
                    cmd.Parameters.AddWithValue("@PK_ID", _level_1_id);
                    if (!Convert.IsDBNull(cmd.ExecuteScalar()))
                    {
                        _val = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    else
                    {
                        _val = -1;
                    }
                    if (_val == -1)
                    {
                        // Three-level chain, root first. Slot 3 stays -1.
                        _data[0] = _level_1_id;
                        _data[1] = _level_2_id;
                        _data[2] = _product_group_pk_id;
                        _data[3] = -1;
                    }
                    else
                    {
                        // The fourth lookup climbs one more level. If it finds yet another parent,
                        // no branch writes the array, and all four slots keep the int default of
                        // 0.
                        Int32 _level_0_id = _val;
                        _val = -1;
                        cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PARENTID,-1)), -1)  as PARENTID   from G_PRODGROUP where PK_ID=@PK_ID", con);
                        cmd.Parameters.AddWithValue("@PK_ID", _level_0_id);
                        if (!Convert.IsDBNull(cmd.ExecuteScalar()))
                        {
                            _val = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                        else
                        {
                            _val = -1;
                        }
                        if (_val == -1)
                        {
                            // Full four-level chain. The given group lands in the last slot.
                            _data[0] = _level_0_id;
                            _data[1] = _level_1_id;
                            _data[2] = _level_2_id;
                            _data[3] = _product_group_pk_id;
                        }
                    }
                }
            }
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return _data;
        }

        /// <summary>
        /// Links a local product to its external id. The id is written as text into
        /// Online_Reference, [VIEW] is set to 0 and UPDATEDATETIME is stamped. As a result, the
        /// product drops out of both the unlinked listing and the [VIEW]=3 listing. An external id
        /// of int.MinValue skips the database entirely and returns -1. A PK_PRODID with no row
        /// returns 0.
        /// </summary>
        public Int32 Update_Product_Pk_Id_Conditional_On_SO_Id(Int32 _pk_prodid, Int32 _SO_pk_id)
        {
            ex_stat = -1;
            if (_SO_pk_id != int.MinValue)
            {
                con = new SqlConnection(ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                cmd = new SqlCommand();
                trans = con.BeginTransaction();
                try
                {
                    // Online_Reference is written as a quoted string, matching the text
                    // comparisons against '' in the listing queries.
                    cmd = new SqlCommand("UPDATE  G_PROD set Online_Reference='" + _SO_pk_id.ToString() + "',[VIEW]=0,UPDATEDATETIME=GETDATE() where PK_PRODID=" + _pk_prodid.ToString(), con, trans);
                    ex_stat = cmd.ExecuteNonQuery();
                    // This path closes and disposes in try and again in finally. Repeated Close
                    // and Dispose calls on a SqlConnection are allowed and do nothing further.
                    trans.Commit();
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                    return ex_stat;
                }
                catch
                {
                    // No explicit Rollback here. Disposing an uncommitted SqlTransaction in
                    // finally rolls it back, so the UPDATE does not persist.
                    ex_stat = -1;
                    return ex_stat;
                }
                finally
                {
                    trans.Dispose();
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                }
            }
            else
            {
                return ex_stat;
            }
        }

        /// <summary>
        /// Writes edited product data in one transaction across three tables: G_PROD fields, the
        /// web texts of every G_PRODONWEB row of the product (not limited to one website), and the
        /// currently valid G_PRICE row. ex_stat ends with the price UPDATE's count. A return of 0
        /// can therefore mean the product and texts were written but no price row was valid now.
        /// </summary>
        public Int32 Update_Product_Conditional_On_Pk_ProdId(string _prodid, string _desc, Int32 _show_web, Int32 _inactive_status, string _eancode, string _webinfo, string _entended_web_info, string prc, Int32 _pk_id, string _prd_in_price)
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            trans = con.BeginTransaction();
            try
            {
                cmd = new SqlCommand("UPDATE  G_PROD set PRODID=@PRODID,[DESC]=@DESC,SHOWGBAWEB=@SHOWGBAWEB,EANCODE=@EANCODE,INACTIVE=@INACTIVE where PK_PRODID=@PK_PRODID", con, trans);
                // @PRODID and @EANCODE are sized 50 and @DESC is sized 60. SqlParameter cuts
                // longer input strings to the declared size when it sends them.
                SqlParameter _param_PK_PRODID = new SqlParameter("@PK_PRODID", SqlDbType.Int, 9); _param_PK_PRODID.Value = _pk_id;
                cmd.Parameters.Add(_param_PK_PRODID);
                SqlParameter _param_PRODID = new SqlParameter("@PRODID", SqlDbType.VarChar, 50); _param_PRODID.Value = _prodid;
                cmd.Parameters.Add(_param_PRODID);
                SqlParameter _param_DESC = new SqlParameter("@DESC", SqlDbType.VarChar, 60); _param_DESC.Value = _desc;
                cmd.Parameters.Add(_param_DESC);
                // The int flags go to bit columns, where any nonzero value is stored as 1.
                SqlParameter _param_SHOWGBAWEB = new SqlParameter("@SHOWGBAWEB", SqlDbType.Bit, 1); _param_SHOWGBAWEB.Value = _show_web;
                cmd.Parameters.Add(_param_SHOWGBAWEB);
                SqlParameter _param_EANCODE = new SqlParameter("@EANCODE", SqlDbType.VarChar, 50); _param_EANCODE.Value = _eancode;
                cmd.Parameters.Add(_param_EANCODE);
                SqlParameter _param_INACTIVE = new SqlParameter("@INACTIVE", SqlDbType.Bit, 1); _param_INACTIVE.Value = _inactive_status;
                cmd.Parameters.Add(_param_INACTIVE);
                ex_stat = cmd.ExecuteNonQuery();
                cmd = new SqlCommand("UPDATE  G_PRODONWEB set WEBINFO=@WEBINFO,WEBINFODETAILED=@WEBINFODETAILED where FK_PRODID=" + _pk_id.ToString(), con, trans);
                // Size -1 maps the text parameters to nvarchar(max), so long web texts are sent
                // whole.
                SqlParameter _param_WEBINFO = new SqlParameter("@WEBINFO", SqlDbType.NVarChar, -1); _param_WEBINFO.Value = _webinfo;
                cmd.Parameters.Add(_param_WEBINFO);
                SqlParameter _param_WEBINFODETAILED = new SqlParameter("@WEBINFODETAILED", SqlDbType.NVarChar, -1); _param_WEBINFODETAILED.Value = _entended_web_info;
                cmd.Parameters.Add(_param_WEBINFODETAILED);
                ex_stat = cmd.ExecuteNonQuery();
                // The prices are written to the product's price row that is valid now, the one the
                // listings read, so expired and future-dated rows keep their prices.
                cmd = new SqlCommand("UPDATE  G_price set PRICEIN=@PRICEIN,PRICEOUT=@PRICEOUT where FK_PRODUCT=" + _pk_id.ToString() + " and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))", con, trans);
                // Both prices are parsed from strings with Convert.ToDecimal under the thread's
                // current culture, so the decimal separator follows that setting. A string that
                // does not parse throws FormatException, which lands in the catch below.
                SqlParameter _param_PRICE = new SqlParameter("@PRICEOUT", SqlDbType.Money, 16); _param_PRICE.Value = Convert.ToDecimal(prc);
                cmd.Parameters.Add(_param_PRICE);
                SqlParameter _param_INPRICE = new SqlParameter("@PRICEIN", SqlDbType.Money, 16); _param_INPRICE.Value = Convert.ToDecimal(_prd_in_price);
                cmd.Parameters.Add(_param_INPRICE);
                ex_stat = cmd.ExecuteNonQuery();
                trans.Commit();
                return ex_stat;
            }
            catch
            {
                // Rollback undoes whichever of the three UPDATEs already ran, so the tables are
                // never left half-edited.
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

        /// <summary>
        /// Returns products whose [VIEW] equals 3, with the same columns and current-price window
        /// as Fetch_Webshop_Product_Listing. Update_Product_Pk_Id_Conditional_On_SO_Id sets [VIEW]
        /// back to 0, which removes a product from this list.
        /// </summary>
        public DataTable Fetch_Webshop_Product_Listing_To_Be_Updated()
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand(@"

select PK_PRODID, ISNULL(Online_Reference,'') as Online_Reference,PRODID,EANCODE,[DESC],SHOWGBAWEB,VATCODEID,ISNULL(DATA21,-1) as DATA21,ISNULL(DATA21B,-1) as DATA21B,ISNULL(DATA21C,-1) as DATA21C,ISNULL(DATA21D,-1) as DATA21D,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21),'') as ProductGroup_DATA21,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21B),'') as ProductGroup_DATA21B,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21C),'') as ProductGroup_DATA21C,ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP where G_PRODGROUP.PK_ID=G_PROD.DATA21D),'') as ProductGroup_DATA21D,WEIGHT,
(Select top 1 vatrate from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID) as Vatrate,
PACKUNIT,INACTIVE,
ISNULL((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))),0) as NetPrice,
ISNULL((select top 1 PRICEIN from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and  ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL))),0) as PRICEIN,
ISNULL(((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL)))+((select top 1 PRICEOUT from G_PRICE where FK_PRODUCT=G_PROD.PK_PRODID and ((PRICE_FROM<=GETDATE() and PRICE_TO > GETDATE()) or (PRICE_FROM<=GETDATE() and PRICE_TO IS NULL)))* (select top 1 vatrate from g_vatcode where vatcodeid=G_PROD.VATCODEID) /100)),0) as GrossPrice,
(select top 1 Online_Reference   from G_VATCODE where G_VATCODE.VATCODEID=G_PROD.VATCODEID 
and G_VATCODE.Online_Reference!='') as CodingId,(select top 1 Online_Reference 
  from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT and G_CLISYS.ID=193 
  and G_CLISYS.Online_Reference!='') as UnitId ,
  (select top 1 DESCR  from G_CLISYS where G_CLISYS.NR=G_PROD.PACKUNIT
   and G_CLISYS.ID=193 and G_CLISYS.Online_Reference!='') as UnitName,
   ISNULL((select top 1 SUM(STOCK)  from G_STORELINK 
   where G_STORELINK.FK_PRODUCT=G_PROD.PK_PRODID),0) as StockBalance from  G_PROD
    where G_PROD.[VIEW]=3", con);
            adp = new SqlDataAdapter(cmd);
            dtb = new DataTable();
            adp.Fill(dtb);
            cmd.Dispose();
            con.Close();
            con.Dispose();
            return dtb;
        }

        #endregion
		#region For Product_Group Listing

		/// <summary>
		/// Returns groups whose DeletedStatus is NULL or 0, which are the groups not yet handled by
		/// the update methods below, since both of those set it to 1. A missing PARENTID comes back
		/// as 0 here, unlike the -1 used by the lookup methods. PARENT_DESCRIPTION comes from a
		/// self-join on the grp alias and is '' for top-level groups or a missing parent.
		/// </summary>
		public DataTable Fetch_Webshop_Product_Group_Listing_To_Be_Updated()
		{
            con = new SqlConnection(ConnectionString);
			if(con.State == ConnectionState.Closed)
			{
				con.Open();
			}
			cmd = new SqlCommand(@"
select PK_ID,ISNULL(PARENTID,0) as PARENTID,[DESCRIPTION],ISNULL((select top 1 [DESCRIPTION] from G_PRODGROUP grp where grp.PK_ID=G_PRODGROUP.PARENTID),'') as PARENT_DESCRIPTION from G_PRODGROUP where ISNULL(DeletedStatus,0)=0", con);
			adp = new SqlDataAdapter(cmd);
			dtb = new DataTable();
			adp.Fill(dtb);
			cmd.Dispose();
			con.Close();
			con.Dispose();
			return dtb;
		}

		/// <summary>
		/// Re-keys the group row from its local id to the external id, sets its parent and flags
		/// DeletedStatus=1 so it leaves the listing above. A parent of 0 or less is stored as NULL.
		/// Example: local 15, external 4021, parent 0 turns row 15 into PK_ID 4021 with no parent.
		/// Child groups still carry PARENTID 15 until Update_Product_Group_Parent is called with
		/// 15.
		/// </summary>
		public Int32 Update_Product_Group(Int32 _SO_pk_id, Int32 _SO_ParentId,Int32 _POS_pk_Id)
		{
			ex_stat=-1;
            con = new SqlConnection(ConnectionString);
			if(con.State == ConnectionState.Closed)
			{
				con.Open();
			}
			cmd = new SqlCommand();
			trans = con.BeginTransaction();
			try
			{
				cmd = new SqlCommand("UPDATE  G_PRODGROUP set PK_ID=@PK_ID,[PARENTID]=@PARENTID,DeletedStatus=1 where PK_ID=" + _POS_pk_Id.ToString(), con, trans);
				SqlParameter _param_PK_ID = new SqlParameter("@PK_ID", SqlDbType.Int,9); _param_PK_ID.Value = _SO_pk_id;
				cmd.Parameters.Add(_param_PK_ID);
				// Only a positive parent id is kept; 0 or a negative value means top level and
				// becomes NULL.
				SqlParameter _param_PARENTID = new SqlParameter("@PARENTID", SqlDbType.Int,9); if(_SO_ParentId > 0){_param_PARENTID.Value=_SO_ParentId;}else{_param_PARENTID.Value=DBNull.Value;}
				cmd.Parameters.Add(_param_PARENTID);
				ex_stat=cmd.ExecuteNonQuery();
				trans.Commit();
				return ex_stat;
			}
			catch
			{
				trans.Rollback();
				ex_stat=-1;
				return ex_stat;
			}
			finally
			{
				con.Close();
				con.Dispose();
				cmd.Dispose();
			}
		}

		/// <summary>
		/// Repoints every group whose PARENTID equals the old local id to the new parent, and also
		/// sets DeletedStatus=1 on those children. A new parent of 0 or less becomes NULL. The
		/// return value is the number of children changed, which is 0 when there are none.
		/// </summary>
		public Int32 Update_Product_Group_Parent(Int32 _SO_pk_parent_id, Int32 _POS_pk_parent_id)
		{
			ex_stat=-1;
            con = new SqlConnection(ConnectionString);
			if(con.State == ConnectionState.Closed)
			{
				con.Open();
			}
			trans = con.BeginTransaction();
			try
			{
				cmd = new SqlCommand("UPDATE  G_PRODGROUP set PARENTID=@PARENTID,DeletedStatus=1 where PARENTID=" + _POS_pk_parent_id.ToString(), con, trans);
				SqlParameter _param_PARENTID = new SqlParameter("@PARENTID", SqlDbType.Int,9); if(_SO_pk_parent_id > 0){_param_PARENTID.Value=_SO_pk_parent_id;}else{_param_PARENTID.Value=DBNull.Value;}
				cmd.Parameters.Add(_param_PARENTID);
				ex_stat=cmd.ExecuteNonQuery();
				trans.Commit();
				con.Close();
				con.Dispose();
				cmd.Dispose();
				return ex_stat;
			}
			catch
			{
				// ex_stat is returned as it stands: -1 if ExecuteNonQuery threw, or the row count
				// if the failure came later at Commit.
				trans.Rollback();
				con.Close();
				con.Dispose();
				return ex_stat;
			}
		}

        /// <summary>
        /// Reads the stored last-sync timestamp text for one sync kind. _opt values 0, 1, 2, 3, 4
        /// and 14 each pick the file named in their branch. The folder and an empty file are
        /// created on first use. An empty or missing value falls back to twenty years before now in
        /// UTC, formatted "yyyy-MM-dd HH:mm:ss". The text is returned trimmed but not parsed, so
        /// callers must parse and validate it.
        /// </summary>
        public string Get_Last_Sync_Date(int _opt)
        {
            string _file_path = @"C:\Selronix\Selronix SevenOffice Synchronization\SO_Files";
            if (!System.IO.Directory.Exists(_file_path))
            {
                System.IO.Directory.CreateDirectory(_file_path);
            }
            // Any other _opt value reads no file, and str_line keeps whatever the shared field
            // held from the previous call on this instance.
            if (_opt == 0)
            {
                _fileinfo = new System.IO.FileInfo(_file_path + "\\Prd_Grp_Sync_Date.txt");
                if (!_fileinfo.Exists)
                {
                    // The created file stream is closed at once, so the StreamReader below can
                    // open the new empty file.
                    _filestream = _fileinfo.Create();
                    _filestream.Close();
                    _filestream.Dispose();
                }
                sr = new System.IO.StreamReader(_file_path + "\\Prd_Grp_Sync_Date.txt");
                str_line = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            else if (_opt == 1)
            {
                _fileinfo = new System.IO.FileInfo(_file_path + "\\Prd_Sync_Date.txt");
                if (!_fileinfo.Exists)
                {
                    _filestream = _fileinfo.Create();
                    _filestream.Close();
                    _filestream.Dispose();
                }
                sr = new System.IO.StreamReader(_file_path + "\\Prd_Sync_Date.txt");
                str_line = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            else if (_opt == 2)
            {
                _fileinfo = new System.IO.FileInfo(_file_path + "\\Cnt_Sync_Date.txt");
                if (!_fileinfo.Exists)
                {
                    _filestream = _fileinfo.Create();
                    _filestream.Close();
                    _filestream.Dispose();
                }
                sr = new System.IO.StreamReader(_file_path + "\\Cnt_Sync_Date.txt");
                str_line = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }

            else if (_opt == 3)
            {
                _fileinfo = new System.IO.FileInfo(_file_path + "\\Ord_Sync_Date.txt");
                if (!_fileinfo.Exists)
                {
                    _filestream = _fileinfo.Create();
                    _filestream.Close();
                    _filestream.Dispose();
                }
                sr = new System.IO.StreamReader(_file_path + "\\Ord_Sync_Date.txt");
                str_line = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            else if (_opt == 4)
            {
                _fileinfo = new System.IO.FileInfo(_file_path + "\\Vat_Sync_Date.txt");
                if (!_fileinfo.Exists)
                {
                    _filestream = _fileinfo.Create();
                    _filestream.Close();
                    _filestream.Dispose();
                }
                sr = new System.IO.StreamReader(_file_path + "\\Vat_Sync_Date.txt");
                str_line = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            else if (_opt == 14)
            {
                _fileinfo = new System.IO.FileInfo(_file_path + "\\LastUsed_Sync_Date.txt");
                if (!_fileinfo.Exists)
                {
                    _filestream = _fileinfo.Create();
                    _filestream.Close();
                    _filestream.Dispose();
                }
                sr = new System.IO.StreamReader(_file_path + "\\LastUsed_Sync_Date.txt");
                str_line = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            // str_line is a shared field and can still be null when no branch ran on a fresh
            // instance.
            if (str_line == null) { str_line = ""; }
            if (str_line.Trim() == "")
            {
                // An empty file yields a timestamp twenty years back. A caller comparing against
                // it then treats everything from that span as newer than the last sync.
                str_line = DateTime.UtcNow.AddYears(-20).ToString("yyyy-MM-dd HH:mm:ss");
            }
            // Trim drops surrounding whitespace and line breaks left in the file, so only the
            // timestamp text is returned.
            return str_line.Trim();
        }
		#endregion
	}
}
