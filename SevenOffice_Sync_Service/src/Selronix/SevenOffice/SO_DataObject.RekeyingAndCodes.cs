/*
 * Partial-class members that read and write the local SQL Server tables through the shared con,
 * cmd, trans, adp, dtb and ex_stat fields, each call building a new connection from
 * ConnectionString and closing it before it returns. Two methods move contact and contact-person
 * rows onto ids received from the remote side, the contact move running in one transaction across
 * its dependent tables. The lookup methods return one scalar key, found by product reference,
 * product number, VAT rate or code-list id, or as the highest store, product group or enabled
 * website key, with -1 or 0 when nothing matches. The insert methods add product groups, code-list
 * entries, VAT codes and stores, most of them computing the new key inside the INSERT as the
 * current maximum plus one. Because connection and command sit in fields, overlapping calls on one
 * instance would replace each other's objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Re-keys a contact from its local id to the remote id. When _SO_contid is Int32.MinValue
        /// no database work is done, and ex_stat is returned as it stands. Otherwise the result is
        /// the total row count reported by the batch, for example 1 contact + 2 persons + 3 orders
        /// = 6, or -1 when any statement fails.
        /// </summary>
        public int Update_Contac_Pk_Id_Conditional_On_SO_Id(int _old_contid, int _SO_contid)
        {
            if (_SO_contid != Int32.MinValue)
            {
                ex_stat = -1;
                con = new SqlConnection(ConnectionString);
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                trans = con.BeginTransaction();
                cmd = new SqlCommand();
                try
                {
                    // All statements run as one batch in one transaction, so either every table
                    // moves to the new id or none does, orders included. The optional tables are
                    // updated only when they exist in schema 'dbo'. Site_Activities_Details keeps
                    // USERID as varchar, so both ids are converted before comparing.
                    cmd = new SqlCommand(@"UPDATE  G_CONTAC set CONTID=@NEWCONTID, Online_Reference=Convert(varchar(50),@NEWCONTID),Online_Customer_Number=Convert(varchar(50),@NEWCONTID),Status='Active' where CONTID=@OLDCONTID

UPDATE  G_CPERS set CONTID=@NEWCONTID where CONTID=@OLDCONTID

UPDATE  G_ORDER set CONTID=@NEWCONTID where CONTID=@OLDCONTID



IF (EXISTS (SELECT * 
                 FROM INFORMATION_SCHEMA.TABLES 
                 WHERE TABLE_SCHEMA = 'dbo' 
                 AND  TABLE_NAME = 'G_ORDER_RECEIPT'))
BEGIN
    
UPDATE  G_ORDER_RECEIPT set CONTID=@NEWCONTID where CONTID=@OLDCONTID
END
        

IF (EXISTS (SELECT * 
                 FROM INFORMATION_SCHEMA.TABLES 
                 WHERE TABLE_SCHEMA = 'dbo' 
                 AND  TABLE_NAME = 'G_DELI'))
BEGIN
UPDATE  G_DELI set SOURCEID=@NEWCONTID where SOURCEID=@OLDCONTID
END
IF (EXISTS (SELECT * 
                 FROM INFORMATION_SCHEMA.TABLES 
                 WHERE TABLE_SCHEMA = 'dbo' 
                 AND  TABLE_NAME = 'Site_Activities_Details'))
BEGIN

UPDATE  Site_Activities_Details set USERID=Convert(varchar(50),@NEWCONTID) where USERID=Convert(varchar(50),@OLDCONTID)
END



", con, trans);
                    // Both values are ints, so AddWithValue types them as int; the batch converts
                    // them to varchar(50) only where text columns need them.
                    cmd.Parameters.AddWithValue("@NEWCONTID", _SO_contid);
                    cmd.Parameters.AddWithValue("@OLDCONTID", _old_contid);
                    ex_stat = cmd.ExecuteNonQuery();
                    // Commit is reached only after the whole batch has run. Any error skips it and
                    // goes to the rollback, leaving every table on the old id.
                    trans.Commit();

                }
                catch
                {
                    trans.Rollback();
                    ex_stat = -1;
                }
                finally
                {
                    // Runs after either commit or rollback, so the transaction and connection are
                    // released on both paths.
                    trans.Dispose();
                    con.Close();
                    con.Dispose();
                    cmd.Dispose();
                }

            }
           

            return ex_stat;
        }

        /// <summary>
        /// Moves a contact person to the remote id and writes the same id as text into
        /// Online_Reference, inside a one-statement transaction. It returns the affected row count,
        /// which is 0 when no row has the old id, or -1 on error.
        /// </summary>
        public int Update_Contac_Person_Pk_Id_Conditional_On_SO_Id(int _old_cpersid, int _SO_Id)
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            trans = con.BeginTransaction();           
            try
            {
                // The ids are ints, so the text holds only digits and a possible minus sign. For
                // example, _SO_Id 42 and _old_cpersid 7 give "UPDATE G_CPERS set
                // CPERSID=42,Online_Reference='42' where CPERSID=7".
                cmd = new SqlCommand("UPDATE  G_CPERS set CPERSID=" + _SO_Id.ToString() + ",Online_Reference='"+_SO_Id.ToString()+"' where CPERSID=" + _old_cpersid.ToString(), con, trans);
                ex_stat = cmd.ExecuteNonQuery();
                trans.Commit();
                con.Close();
                con.Dispose();
                cmd.Dispose();
                return ex_stat;
            }
            catch
            {
                trans.Rollback();
                con.Close();
                con.Dispose();
                return ex_stat;
            }
        }

        /// <summary>
        /// Finds the local product key whose Online_Reference equals the remote product id, and
        /// searches for an empty string when the id is null. COALESCE over MAX always yields one
        /// row, so there is no match gives 0 and several matches give the largest Pk_Prodid.
        /// </summary>
        public int Check_Product_On_SO_ProductId(string _so_product_id)
        {
            int pk_prodid = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            
            try
            {
                cmd = new SqlCommand("select COALESCE(MAX(isnull(Pk_Prodid,0)), 0) as Pk_Prodid from G_PROD where Online_Reference =@Online_Reference", con);
                cmd.Parameters.AddWithValue("@Online_Reference", _so_product_id ?? string.Empty);
                // The DBNull branch keeps 0; otherwise the query runs again to read the value.
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    pk_prodid = 0;

                }
                else
                {
                    pk_prodid = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                pk_prodid = 0;
                con.Close();
                con.Dispose();
                // Unlike the product-number lookup, a failure here is rethrown to the caller once
                // the connection is closed.
                throw;
            }
            return pk_prodid;
        }

        /// <summary>
        /// Same lookup as the reference search but on PRODID. Errors are swallowed here, so a
        /// result of 0 means either no product or a failed query.
        /// </summary>
        public int Check_Product_On_PO_ProductNo(string _so_product_no)
        {
            int pk_prodid = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select COALESCE(MAX(isnull(Pk_Prodid,0)), 0) as Pk_Prodid from G_PROD where  PRODID=@PRODID", con);
                cmd.Parameters.AddWithValue("@PRODID", _so_product_no ?? string.Empty);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    pk_prodid = 0;

                }
                else
                {
                    pk_prodid = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                pk_prodid = 0;
                con.Close();
                con.Dispose();
            }
            return pk_prodid;
        }

        /// <summary>
        /// Inserts a product group under the caller-supplied PK_ID, with an empty TIMESTAMP,
        /// DeletedStatus 1 and the server time as SynDatetime. It returns 1 on success and -1 when
        /// the insert fails, for example on a duplicate key. A failure to open the connection
        /// happens before the try, so it reaches the caller.
        /// </summary>
        public int Insert_Product_Group_Entry(string _desc, int _product_group_id, int _parent_id)
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand(@"INSERT INTO G_PRODGROUP([PK_ID]
      ,[PARENTID]
      ,[DESCRIPTION]
      ,[TIMESTAMP]
      ,[DeletedStatus]
      ,[SynDatetime]) VALUES(@PK_ID,@PARENTID,@DESCRIPTION,'',1,getdate())", con);
            cmd.Parameters.AddWithValue("@PK_ID", _product_group_id);
            // A parent id of 0 is written as NULL rather than 0. For example, _parent_id 0 stores
            // PARENTID NULL and _parent_id 5 stores 5.
            if (_parent_id == 0) { cmd.Parameters.AddWithValue("@PARENTID", DBNull.Value); } else { cmd.Parameters.AddWithValue("@PARENTID", _parent_id); }
            
            cmd.Parameters.AddWithValue("@DESCRIPTION", _desc);
            try
            {
                ex_stat = cmd.ExecuteNonQuery();
                con.Close();
                con.Dispose();
                cmd.Dispose();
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
        /// The MAX aggregate already produces a single row, so TOP 1 and ORDER BY leave the result
        /// unchanged. Keys 3, 5 and 9 give 9, an empty table gives -1, and any error also gives -1.
        /// </summary>
        public int Get_Product_Group()
        {
            int pk_id = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select top 1   COALESCE(MAX(isnull(PK_ID,-1)), -1) as PK_ID      from G_PRODGROUP  order by PK_ID asc", con);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    pk_id = -1;

                }
                else
                {
                    pk_id = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                pk_id = -1;
                con.Close();
                con.Dispose();
            }
            return pk_id;
        }

        /// <summary>
        /// Returns the highest NR among G_CLISYS rows with the given ID, or -1 when there are none
        /// or the query fails. For example, NR values 1, 2 and 4 for ID 12 give 4.
        /// </summary>
        public int Get_NR_From_Clisys(int _id)
        {
            int nr = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select top 1  COALESCE(MAX(isnull(NR,-1)), -1) as NR    from g_CLISYS where ID=" + _id.ToString() + "   order by NR asc", con);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    nr = -1;

                }
                else
                {
                    nr = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                nr = -1;
                con.Close();
                con.Dispose();
            }
            return nr;
        }

        /// <summary>
        /// Returns every row of SO_Webshop_Default_Settings and also leaves the table in the dtb
        /// field. With no catch, a query error reaches the caller after the finally block has
        /// closed the connection.
        /// </summary>
        public System.Data.DataTable SO_Webshop_Default_Settings()
        {
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            try
            {
                cmd = new SqlCommand("select * from  SO_Webshop_Default_Settings", con);
                adp = new SqlDataAdapter(cmd);
                dtb = new DataTable();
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
        /// Inserts positionally, so the values follow G_CLISYS column order: a table-wide key of
        /// max+1, the list id, NR as max+1 within that id, the description, an empty string, NULL,
        /// the server time and Online_Reference. With a highest key of 40 and a highest NR of 3 for
        /// id 12, the new row gets 41, 12, 4. Returns 1, or -1 on failure.
        /// </summary>
        public int Insert_Clisys_Entry(int clysis_id, string DESCRIPTION, string _Online_Reference)
        {
            try
            {
                ex_stat = -1;
                con = new SqlConnection(ConnectionString);
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                cmd = new SqlCommand("INSERT INTO G_CLISYS VALUES((select isnull(max(pk_id),0) as nr from G_CLISYS) +1," + clysis_id.ToString() + ",(select isnull(max(nr),0) as nr from G_CLISYS where ID=" + clysis_id.ToString() + ")+1,@DESCRIPTION,'',null,getdate(),@Online_Reference)", con);
                cmd.Parameters.AddWithValue("@DESCRIPTION", DESCRIPTION ?? string.Empty);
                cmd.Parameters.AddWithValue("@Online_Reference", _Online_Reference ?? string.Empty);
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
        /// Looks up a VAT code by exact rate and returns the largest matching VATCODEID, or -1 when
        /// none matches. There is no catch, so errors propagate after cleanup.
        /// </summary>
        public int Check_Vatcode_On_SO_VatcodeRate(decimal _taxrate)
        {
            int vatcodeid = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            try
            {
                cmd = new SqlCommand("select COALESCE(MAX(isnull(VATCODEID,-1)), -1) as VATCODEID   from G_VATCODE where VATRATE=@VATRATE", con);
                // The parameter is typed explicitly as Decimal, so the rate is compared as a
                // decimal rather than an inferred type.
                SqlParameter parVATRATE = new SqlParameter("@VATRATE", SqlDbType.Decimal, 8);
                parVATRATE.Value = _taxrate;
                cmd.Parameters.Add(parVATRATE);


                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    vatcodeid = -1;

                }
                else
                {
                    vatcodeid = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            finally
            {
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            return vatcodeid;
        }

        /// <summary>
        /// Adds a VAT code whose key is the current maximum plus one, so an empty table starts at
        /// 1. It returns 1 on success and -1 on failure.
        /// </summary>
        public int Insert_Vatcode_Entry(string _DESCRIPTION, int _VATRATE, string _Online_Reference)
        {
            ex_stat = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }
            cmd = new SqlCommand();
            try
            {
                // _VATRATE is an int written into the SQL as a literal, so only whole rates are
                // stored. For example, 25 becomes "…,25,getdate()…", while the lookup above
                // accepts decimal rates.
                cmd = new SqlCommand(@"INSERT INTO G_VATCODE([VATCODEID]
      ,[DESCRIPTION]
      ,[VATRATE]
      ,[SynDatetime]
      ,[Online_Reference]) VALUES((select isnull(max(VATCODEID),0) as VATCODEID from G_VATCODE) +1,@DESCRIPTION," + _VATRATE.ToString() + ",getdate(),@Online_Reference)", con);
                cmd.Parameters.AddWithValue("@DESCRIPTION", _DESCRIPTION ?? string.Empty);
                cmd.Parameters.AddWithValue("@Online_Reference", _Online_Reference ?? string.Empty);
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
        /// Returns the highest PK_STOREID, because the aggregate gives a single row whatever the
        /// ORDER BY says. It returns -1 for an empty table or on error.
        /// </summary>
        public int Get_Product_StoreId()
        {
            int storeid = -1;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select top 1  COALESCE(MAX(isnull(PK_STOREID,-1)), -1) as PK_STOREID    from G_STORE  order by PK_STOREID asc", con);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    storeid = -1;

                }
                else
                {
                    storeid = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                storeid = -1;
                con.Close();
                con.Dispose();
            }
            return storeid;
        }

        /// <summary>
        /// Adds a store whose key is the current maximum plus one, then the description, an empty
        /// string, NULL and the server time, in G_STORE column order. For example, stores 1 and 2
        /// give a new store 3. Returns 1, or -1 on failure.
        /// </summary>
        public int Insert_Product_Store_Entry(string DESCRIPTION)
        {
            try
            {
                ex_stat = -1;
                con = new SqlConnection(ConnectionString);
                if (con.State == System.Data.ConnectionState.Closed)
                {
                    con.Open();
                }
                cmd = new SqlCommand("INSERT INTO G_STORE VALUES((select isnull(max(PK_STOREID),0) as PK_STOREID from G_STORE) +1,@DESCRIPTION,'',null,getdate())", con);
                cmd.Parameters.AddWithValue("@DESCRIPTION", DESCRIPTION ?? string.Empty);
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
        /// Returns the highest WEBSITEID among websites with Enabled=1 and a null DeletedStatus. It
        /// returns 0 when none qualifies or the query fails; TOP 1 and the ascending order do not
        /// change the MAX result.
        /// </summary>
        public int Get_WebsiteId()
        {
            int websiteid = 0;
            con = new SqlConnection(ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
            {
                con.Open();
            }

            try
            {
                cmd = new SqlCommand("select top 1    COALESCE(MAX(isnull(WEBSITEID,0)), 0) as WEBSITEID    from W_WEBSITE where Enabled=1 and DeletedStatus is null  order  by WEBSITEID asc  ", con);
                if (Convert.IsDBNull(cmd.ExecuteScalar()))
                {
                    websiteid = 0;

                }
                else
                {
                    websiteid = Convert.ToInt32(cmd.ExecuteScalar());
                }
                cmd.Dispose();
                con.Close();
                con.Dispose();
            }
            catch
            {
                websiteid = 0;
                con.Close();
                con.Dispose();
            }
            return websiteid;
        }
    }
}
