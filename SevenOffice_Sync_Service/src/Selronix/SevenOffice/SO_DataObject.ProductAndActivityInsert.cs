/*
 * Writes data to SQL Server through ADO.NET, using the class's shared fields con, cmd, trans,
 * ex_stat and ConnectionString. POS_Add_ProductDetails builds one product from its arguments and
 * writes it in a fixed order as four rows: the product, its web entry, its price and its store
 * stock. All four inserts run in one transaction, so either all of them persist or none do. The
 * caller sees only an int, -1 on failure. Site_Activities_Details_Insert writes one activity-log
 * row without a transaction and lets errors reach the caller. Both methods replace the shared
 * fields on every call, so two calls must not overlap on one instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Every primary key comes from the caller (pk_id, prd_webid, pk_prcid, pk_stock_id),
        /// because nothing here generates keys. A duplicate key makes its insert throw, and the
        /// whole product is then rolled back. pk_id is reused as the foreign key in the three child
        /// tables. For prd_group_id_2..4 the value -1 means no group and becomes NULL. For store_id
        /// and websiteid the value 0 is handled per column, as shown below. prc, _prd_in_price and
        /// stock arrive as text and are parsed to decimal inside the transaction.
        /// </summary>
        public int POS_Add_ProductDetails(int pk_id, string prodid, string prodnm, string prc, int prd_cat_id, int prd_group_id, int prd_group_id_2, int prd_group_id_3, int prd_group_id_4, int vat_id, int _Product_Inactive_Status, int show_on_web, int pack_unit, string eancode, int store_id, string stock, int websiteid, string _Online_Reference, int prd_webid, int pk_prcid, int pk_stock_id, string _webinfo, string _extended_webinfo, string _prd_in_price)
        {
            // A new connection is created on every call and assigned to the shared field, so any
            // earlier connection held there is simply replaced.
            con = new SqlConnection(ConnectionString);
            // A freshly constructed SqlConnection is always Closed, so Open runs on every call. If
            // Open throws, the exception escapes before the try, and nothing is rolled back or
            // disposed.
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // One transaction covers all four inserts. Every command below passes trans, which
            // SqlClient requires for a command on a connection with an open transaction.
            trans = con.BeginTransaction();
            // Assigning a placeholder command before the try keeps cmd non-null for the finally
            // block's Dispose, even if building the first insert command throws.
            cmd = new SqlCommand();
            try
            {
                // ex_stat starts at -1, so any failure before the G_PRODONWEB insert still returns
                // -1.
                ex_stat = -1;
                // The product row pairs caller data with fixed values. TYPE and STATUS are 1, the
                // notes, COMMODITY, WWW and units are NULL, and most flags and variant fields are
                // 0. REGDATE, SynDatetime and UPDATEDATETIME each call DateTime.Now separately, so
                // they can differ by a few ticks. INACTIVE and SHOWGBAWEB receive the caller's
                // ints as bits. DATA21B/C/D map -1 to NULL (example: prd_group_id_2 = -1 stores
                // NULL, 7 stores 7). DEFSTOREID maps store_id 0 to NULL.
                cmd = new SqlCommand(@"


INSERT INTO G_PROD([PK_PRODID]
      ,[TYPE]
      ,[FK_PARENT]
      ,[PRODID]
      ,[DESC]
      ,[VARPREFIX]
      ,[COMMODITY]
      ,[REGDATE]
      ,[DATA121]
      ,[QUANTITY]
      ,[WEIGHT]
      ,[VOLUME]
      ,[WEIGHTUNIT]
      ,[VOLUMEUNIT]
      ,[VATCODEID]
      ,[DATA21]
      ,[DATA21B]
      ,[NOTE]
      ,[SALENOTE]
      ,[TECHNOTE]
      ,[PRODNOTE]
      ,[SUPPORTNOTE]
      ,[INACTIVE]
      ,[DELITIME]
      ,[DEFSTOREID]
      ,[WWW]
      ,[SHOWGBAWEB]
      ,[DATA21C]
      ,[DATA21D]
      ,[DEFPRODLANG]
      ,[FK_VARIANTTYPEID1]
      ,[FK_VARIANTTYPEID2]
      ,[USEPRODDISCOUNT]
      ,[TIMESTAMP]
      ,[DeletedStatus]
      ,[SynDatetime]
      ,[STATUS]
      ,[VISIBILITY]
      ,[VIEW]
      ,[UPDATEDATETIME]
      ,[ISSTRUCTURE]
      ,[STRUCORDER]
      ,[IGNOREDISC]
      ,[CAMPAIGN]
      ,[DEFAULTVARIANT]
      ,[PACKUNIT]
      ,[ISSERVICE]
      ,[EANCODE]
      ,[Online_Reference]) VALUES(@PK_PRODID,@TYPE,@FK_PARENT,@PRODID,@DESC,@VARPREFIX,@COMMODITY,@REGDATE,@DATA121,@QUANTITY,@WEIGHT,@VOLUME,@WEIGHTUNIT,@VOLUMEUNIT,@VATCODEID,@DATA21,@DATA21B,@NOTE,@SALENOTE,@TECHNOTE,@PRODNOTE,@SUPPORTNOTE,@INACTIVE,@DELITIME,@DEFSTOREID,@WWW,@SHOWGBAWEB,@DATA21C,@DATA21D,@DEFPRODLANG,@FK_VARIANTTYPEID1,@FK_VARIANTTYPEID2,@USEPRODDISCOUNT,@TIMESTAMP,@DeletedStatus,@SynDatetime,@STATUS,@VISIBILITY,@VIEW,@UPDATEDATETIME,@ISSTRUCTURE,@STRUCORDER,@IGNOREDISC,@CAMPAIGN,@DEFAULTVARIANT,@PACKUNIT,@ISSERVICE,@EANCODE,@Online_Reference)



", con, trans);
                //PK_PRODID
                SqlParameter param_PK_PRODID = new SqlParameter("@PK_PRODID", SqlDbType.Int, 9); param_PK_PRODID.Value = pk_id; cmd.Parameters.Add(param_PK_PRODID);
                //TYPE
                SqlParameter param_TYPE = new SqlParameter("@TYPE", SqlDbType.Int, 9); param_TYPE.Value = 1; cmd.Parameters.Add(param_TYPE);
                //FK_PARENT
                SqlParameter param_FK_PARENT = new SqlParameter("@FK_PARENT", SqlDbType.Int, 9); param_FK_PARENT.Value = DBNull.Value; cmd.Parameters.Add(param_FK_PARENT);
                //PRODID
                SqlParameter param_PRODID = new SqlParameter("@PRODID", SqlDbType.VarChar, 50); param_PRODID.Value = prodid; cmd.Parameters.Add(param_PRODID);
                //DESC
                SqlParameter param_DESC = new SqlParameter("@DESC", SqlDbType.VarChar, 60); param_DESC.Value = prodnm; cmd.Parameters.Add(param_DESC);
                //VARPREFIX
                SqlParameter param_VARPREFIX = new SqlParameter("@VARPREFIX", SqlDbType.VarChar, 60); param_VARPREFIX.Value = string.Empty; cmd.Parameters.Add(param_VARPREFIX);
                //COMMODITY
                SqlParameter param_COMMODITY = new SqlParameter("@COMMODITY", SqlDbType.VarChar, 60); param_COMMODITY.Value = DBNull.Value; cmd.Parameters.Add(param_COMMODITY);
                //REGDATE
                SqlParameter param_REGDATE = new SqlParameter("@REGDATE", SqlDbType.DateTime, 9); param_REGDATE.Value = DateTime.Now; cmd.Parameters.Add(param_REGDATE);
                //DATA121
                SqlParameter param_DATA121 = new SqlParameter("@DATA121", SqlDbType.Int, 9); param_DATA121.Value = prd_cat_id; cmd.Parameters.Add(param_DATA121);
                //QUANTITY
                SqlParameter param_QUANTITY = new SqlParameter("@QUANTITY", SqlDbType.Decimal, 8); param_QUANTITY.Value = Convert.ToDecimal("0"); cmd.Parameters.Add(param_QUANTITY);
                //WEIGHT
                SqlParameter param_WEIGHT = new SqlParameter("@WEIGHT", SqlDbType.Decimal, 8); param_WEIGHT.Value = Convert.ToDecimal("0"); cmd.Parameters.Add(param_WEIGHT);
                //VOLUME
                SqlParameter param_VOLUME = new SqlParameter("@VOLUME", SqlDbType.Decimal, 8); param_VOLUME.Value = Convert.ToDecimal("0"); cmd.Parameters.Add(param_VOLUME);
                //WEIGHTUNIT
                SqlParameter param_WEIGHTUNIT = new SqlParameter("@WEIGHTUNIT", SqlDbType.Int, 9); param_WEIGHTUNIT.Value = DBNull.Value; cmd.Parameters.Add(param_WEIGHTUNIT);
                //VOLUMEUNIT
                SqlParameter param_VOLUMEUNIT = new SqlParameter("@VOLUMEUNIT", SqlDbType.Int, 9); param_VOLUMEUNIT.Value = DBNull.Value; cmd.Parameters.Add(param_VOLUMEUNIT);
                //DATA21
                SqlParameter param_DATA21 = new SqlParameter("@DATA21", SqlDbType.Int, 9); param_DATA21.Value = prd_group_id; cmd.Parameters.Add(param_DATA21);
                //DATA21B
                SqlParameter param_DATA21B = new SqlParameter("@DATA21B", SqlDbType.Int, 9); if (prd_group_id_2 == -1) { param_DATA21B.Value = DBNull.Value; } else { param_DATA21B.Value = prd_group_id_2; } cmd.Parameters.Add(param_DATA21B);
                //NOTE
                SqlParameter param_NOTE = new SqlParameter("@NOTE", SqlDbType.VarChar, -1); param_NOTE.Value = DBNull.Value; cmd.Parameters.Add(param_NOTE);
                //SALENOTE
                SqlParameter param_SALENOTE = new SqlParameter("@SALENOTE", SqlDbType.VarChar, -1); param_SALENOTE.Value = DBNull.Value; cmd.Parameters.Add(param_SALENOTE);
                //TECHNOTE
                SqlParameter param_TECHNOTE = new SqlParameter("@TECHNOTE", SqlDbType.VarChar, -1); param_TECHNOTE.Value = DBNull.Value; cmd.Parameters.Add(param_TECHNOTE);
                //PRODNOTE
                SqlParameter param_PRODNOTE = new SqlParameter("@PRODNOTE", SqlDbType.VarChar, -1); param_PRODNOTE.Value = DBNull.Value; cmd.Parameters.Add(param_PRODNOTE);
                //SUPPORTNOTE
                SqlParameter param_SUPPORTNOTE = new SqlParameter("@SUPPORTNOTE", SqlDbType.VarChar, -1); param_SUPPORTNOTE.Value = DBNull.Value; cmd.Parameters.Add(param_SUPPORTNOTE);
                //INACTIVE
                SqlParameter param_INACTIVE = new SqlParameter("@INACTIVE", SqlDbType.Bit, 1); param_INACTIVE.Value = _Product_Inactive_Status; cmd.Parameters.Add(param_INACTIVE);
                //DELITIME
                SqlParameter param_DELITIME = new SqlParameter("@DELITIME", SqlDbType.Int, 9); param_DELITIME.Value = 0; cmd.Parameters.Add(param_DELITIME);
                //DEFSTOREID
                SqlParameter param_DEFSTOREID = new SqlParameter("@DEFSTOREID", SqlDbType.Int, 9); if (store_id == 0) { param_DEFSTOREID.Value = DBNull.Value; } else { param_DEFSTOREID.Value = store_id; } cmd.Parameters.Add(param_DEFSTOREID);
                //WWW
                SqlParameter param_WWW = new SqlParameter("@WWW", SqlDbType.VarChar, 100); param_WWW.Value = DBNull.Value; cmd.Parameters.Add(param_WWW);
                //SHOWGBAWEB
                SqlParameter param_SHOWGBAWEB = new SqlParameter("@SHOWGBAWEB", SqlDbType.Bit, 1); param_SHOWGBAWEB.Value = show_on_web; cmd.Parameters.Add(param_SHOWGBAWEB);
                //DATA21C
                SqlParameter param_DATA21C = new SqlParameter("@DATA21C", SqlDbType.Int, 9); if (prd_group_id_3 == -1) { param_DATA21C.Value = DBNull.Value; } else { param_DATA21C.Value = prd_group_id_3; } cmd.Parameters.Add(param_DATA21C);
                //DATA21D
                SqlParameter param_DATA21D = new SqlParameter("@DATA21D", SqlDbType.Int, 9); if (prd_group_id_4 == -1) { param_DATA21D.Value = DBNull.Value; } else { param_DATA21D.Value = prd_group_id_4; } cmd.Parameters.Add(param_DATA21D);
                //DEFPRODLANG
                SqlParameter param_DEFPRODLANG = new SqlParameter("@DEFPRODLANG", SqlDbType.Int, 9); param_DEFPRODLANG.Value = 0; cmd.Parameters.Add(param_DEFPRODLANG);
                //FK_VARIANTTYPEID1
                SqlParameter param_FK_VARIANTTYPEID1 = new SqlParameter("@FK_VARIANTTYPEID1", SqlDbType.Int, 9); param_FK_VARIANTTYPEID1.Value = 0; cmd.Parameters.Add(param_FK_VARIANTTYPEID1);
                //FK_VARIANTTYPEID2
                SqlParameter param_FK_VARIANTTYPEID2 = new SqlParameter("@FK_VARIANTTYPEID2", SqlDbType.Int, 9); param_FK_VARIANTTYPEID2.Value = 0; cmd.Parameters.Add(param_FK_VARIANTTYPEID2);
                //VATCODEID
                SqlParameter param_VATCODEID = new SqlParameter("@VATCODEID", SqlDbType.Int, 9); param_VATCODEID.Value = vat_id; cmd.Parameters.Add(param_VATCODEID);
                //USEPRODDISCOUNT
                SqlParameter param_USEPRODDISCOUNT = new SqlParameter("@USEPRODDISCOUNT", SqlDbType.Bit, 1); param_USEPRODDISCOUNT.Value = 0; cmd.Parameters.Add(param_USEPRODDISCOUNT);
                //TIMESTAMP
                SqlParameter param_TIMESTAMP = new SqlParameter("@TIMESTAMP", SqlDbType.VarChar, 50); param_TIMESTAMP.Value = DBNull.Value; cmd.Parameters.Add(param_TIMESTAMP);
                //DeletedStatus
                SqlParameter param_DeletedStatus = new SqlParameter("@DeletedStatus", SqlDbType.Int, 9); param_DeletedStatus.Value = DBNull.Value; cmd.Parameters.Add(param_DeletedStatus);
                //SynDatetime
                SqlParameter param_SynDatetime = new SqlParameter("@SynDatetime", SqlDbType.DateTime, 9); param_SynDatetime.Value = DateTime.Now; cmd.Parameters.Add(param_SynDatetime);
                //STATUS
                SqlParameter param_STATUS = new SqlParameter("@STATUS", SqlDbType.Int, 9); param_STATUS.Value = 1; cmd.Parameters.Add(param_STATUS);
                //VISIBILITY
                SqlParameter param_VISIBILITY = new SqlParameter("@VISIBILITY", SqlDbType.VarChar, 50); param_VISIBILITY.Value = ""; cmd.Parameters.Add(param_VISIBILITY);
                //VIEW
                SqlParameter param_VIEW = new SqlParameter("@VIEW", SqlDbType.Int, 9); param_VIEW.Value = 0; cmd.Parameters.Add(param_VIEW);
                //UPDATEDATETIME
                SqlParameter param_UPDATEDATETIME = new SqlParameter("@UPDATEDATETIME", SqlDbType.DateTime, 9); param_UPDATEDATETIME.Value = DateTime.Now; cmd.Parameters.Add(param_UPDATEDATETIME);
                //ISSTRUCTURE
                SqlParameter param_ISSTRUCTURE = new SqlParameter("@ISSTRUCTURE", SqlDbType.Bit, 1); param_ISSTRUCTURE.Value = 0; cmd.Parameters.Add(param_ISSTRUCTURE);
                //STRUCORDER
                SqlParameter param_STRUCORDER = new SqlParameter("@STRUCORDER", SqlDbType.Decimal, 8); param_STRUCORDER.Value = 1; cmd.Parameters.Add(param_STRUCORDER);
                //IGNOREDISC
                SqlParameter param_IGNOREDISC = new SqlParameter("@IGNOREDISC", SqlDbType.Bit, 1); param_IGNOREDISC.Value = 0; cmd.Parameters.Add(param_IGNOREDISC);
                //CAMPAIGN
                SqlParameter param_CAMPAIGN = new SqlParameter("@CAMPAIGN", SqlDbType.Bit, 1); param_CAMPAIGN.Value = 0; cmd.Parameters.Add(param_CAMPAIGN);
                //DEFAULTVARIANT
                SqlParameter param_DEFAULTVARIANT = new SqlParameter("@DEFAULTVARIANT", SqlDbType.Int, 9); param_DEFAULTVARIANT.Value = 0; cmd.Parameters.Add(param_DEFAULTVARIANT);
                //PACKUNIT
                SqlParameter param_PACKUNIT = new SqlParameter("@PACKUNIT", SqlDbType.Int, 9); param_PACKUNIT.Value = pack_unit; cmd.Parameters.Add(param_PACKUNIT);
                //ISSERVICE
                SqlParameter param_ISSERVICE = new SqlParameter("@ISSERVICE", SqlDbType.Bit, 9); param_ISSERVICE.Value = 0; cmd.Parameters.Add(param_ISSERVICE);
                //EANCODE
                SqlParameter param_EANCODE = new SqlParameter("@EANCODE", SqlDbType.VarChar, 50); param_EANCODE.Value = eancode; cmd.Parameters.Add(param_EANCODE);
                // A C# null in any string argument stored this way (prodid, prodnm, eancode,
                // _Online_Reference) leaves the parameter without a value. SqlClient then reports
                // it as not supplied, the insert throws, and the catch returns -1.
                SqlParameter param_Online_Reference = new SqlParameter("@Online_Reference", SqlDbType.VarChar, 50); param_Online_Reference.Value = _Online_Reference; cmd.Parameters.Add(param_Online_Reference);

                // Text is already SqlCommand's default; it is set explicitly on each of the four
                // commands.
                cmd.CommandType = CommandType.Text;
                // The product row must exist before the three child rows below, because each of
                // them refers to pk_id.
                cmd.ExecuteNonQuery();

                // The web entry row links the product (FK_PRODID = pk_id) to a website under the
                // caller's key prd_webid. FK_PICTURE, TIMESTAMP and DeletedStatus stay NULL and
                // DISABLED is 0. Parameter names carry a 1 suffix to keep them apart from the
                // product command's names. _webinfo and _extended_webinfo go into NVarChar(max)
                // parameters. websiteid 0 is stored as NULL and any other value as given.
                cmd = new SqlCommand("INSERT INTO G_PRODONWEB([PK_PWEBID]\r\n      ,[FK_PRODID]\r\n      ,[FK_PICTURE]\r\n      ,[WEBINFO]\r\n      ,[DISABLED]\r\n      ,[WEBINFODETAILED]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime]\r\n      ,[FK_WEBSITEID]) VALUES(@PK_PWEBID,@FK_PRODID,@FK_PICTURE,@WEBINFO,@DISABLED,@WEBINFODETAILED,@TIMESTAMP1,@DeletedStatus1,@SynDatetime1,@FK_WEBSITEID)", con, trans);
                //PK_PWEBID
                SqlParameter param_PK_PWEBID = new SqlParameter("@PK_PWEBID", SqlDbType.Int, 9); param_PK_PWEBID.Value = prd_webid; cmd.Parameters.Add(param_PK_PWEBID);
                //FK_PRODID
                SqlParameter param_FK_PRODID = new SqlParameter("@FK_PRODID", SqlDbType.Int, 9); param_FK_PRODID.Value = pk_id; cmd.Parameters.Add(param_FK_PRODID);
                //FK_PICTURE
                SqlParameter param_FK_PICTURE = new SqlParameter("@FK_PICTURE", SqlDbType.Int, 9); param_FK_PICTURE.Value = DBNull.Value; cmd.Parameters.Add(param_FK_PICTURE);
                //WEBINFO
                SqlParameter param_WEBINFO = new SqlParameter("@WEBINFO", SqlDbType.NVarChar, -1); param_WEBINFO.Value = _webinfo; cmd.Parameters.Add(param_WEBINFO);
                //DISABLED
                SqlParameter param_DISABLED = new SqlParameter("@DISABLED", SqlDbType.Bit, 1); param_DISABLED.Value = 0; cmd.Parameters.Add(param_DISABLED);
                //WEBINFODETAILED
                SqlParameter param_WEBINFODETAILED = new SqlParameter("@WEBINFODETAILED", SqlDbType.NVarChar, -1); param_WEBINFODETAILED.Value = _extended_webinfo; cmd.Parameters.Add(param_WEBINFODETAILED);
                //TIMESTAMP
                SqlParameter param_TIMESTAMP1 = new SqlParameter("@TIMESTAMP1", SqlDbType.VarChar, 50); param_TIMESTAMP1.Value = DBNull.Value; cmd.Parameters.Add(param_TIMESTAMP1);
                //DeletedStatus
                SqlParameter param_DeletedStatus1 = new SqlParameter("@DeletedStatus1", SqlDbType.Int, 9); param_DeletedStatus1.Value = DBNull.Value; cmd.Parameters.Add(param_DeletedStatus1);
                //SynDatetime
                SqlParameter param_SynDatetime1 = new SqlParameter("@SynDatetime1", SqlDbType.DateTime, 9); param_SynDatetime1.Value = DateTime.Now; cmd.Parameters.Add(param_SynDatetime1);
                //FK_WEBSITEID
                if (websiteid == 0) { SqlParameter param_FK_WEBSITEID = new SqlParameter("@FK_WEBSITEID", SqlDbType.Int, 9); param_FK_WEBSITEID.Value = DBNull.Value; cmd.Parameters.Add(param_FK_WEBSITEID); } else { SqlParameter param_FK_WEBSITEID = new SqlParameter("@FK_WEBSITEID", SqlDbType.Int, 9); param_FK_WEBSITEID.Value = websiteid; cmd.Parameters.Add(param_FK_WEBSITEID); }

                // The command was just created, so its CommandType is already Text before this
                // line.
                cmd.CommandType = CommandType.Text;
                // Only this insert's affected-row count is kept. On full success the method
                // returns the G_PRODONWEB row count, normally 1, not a total for the four tables.
                ex_stat = cmd.ExecuteNonQuery();

                // The price row starts at the current time with PRICE_TO left NULL and RECOUT 0.
                // prc and _prd_in_price are parsed with Convert.ToDecimal under the current
                // culture. For example, "149.50" gives 149.50 where '.' is the decimal separator,
                // but it fails or misreads where ',' is. A null string parses to 0. A
                // FormatException lands in the catch, and the product row already inserted is
                // rolled back.
                cmd = new SqlCommand("INSERT INTO G_PRICE([PK_PRICEID]\r\n      ,[FK_PRODUCT]\r\n      ,[PRICE_FROM]\r\n      ,[PRICE_TO]\r\n      ,[PRICEOUT]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime]\r\n      ,[RECOUT]\r\n      ,[PRICEIN]) VALUES(@PK_PRICEID,@FK_PRODUCT,@PRICE_FROM,@PRICE_TO,@PRICEOUT,@TIMESTAMP2,@DeletedStatus2,@SynDatetime2,@RECOUT,@PRICEIN)", con, trans);
                //PK_PRICEID
                SqlParameter param_PK_PRICEID = new SqlParameter("@PK_PRICEID", SqlDbType.Int, 9); param_PK_PRICEID.Value = pk_prcid; cmd.Parameters.Add(param_PK_PRICEID);
                //FK_PRODUCT
                SqlParameter param_FK_PRODUCT = new SqlParameter("@FK_PRODUCT", SqlDbType.Int, 9); param_FK_PRODUCT.Value = pk_id; cmd.Parameters.Add(param_FK_PRODUCT);
                //PRICE_FROM
                SqlParameter param_PRICE_FROM = new SqlParameter("@PRICE_FROM", SqlDbType.DateTime, 9); param_PRICE_FROM.Value = DateTime.Now; cmd.Parameters.Add(param_PRICE_FROM);
                //PRICE_TO
                SqlParameter param_PRICE_TO = new SqlParameter("@PRICE_TO", SqlDbType.DateTime, 9); param_PRICE_TO.Value = DBNull.Value; cmd.Parameters.Add(param_PRICE_TO);
                //PRICEOUT
                SqlParameter param_PRICEOUT = new SqlParameter("@PRICEOUT", SqlDbType.Money, 16); param_PRICEOUT.Value = Convert.ToDecimal(prc); cmd.Parameters.Add(param_PRICEOUT);
                //PRICEIN
                SqlParameter param_PRICEIN = new SqlParameter("@PRICEIN", SqlDbType.Money, 16); param_PRICEIN.Value = Convert.ToDecimal(_prd_in_price); cmd.Parameters.Add(param_PRICEIN);
                //RECOUT
                SqlParameter param_RECOUT = new SqlParameter("@RECOUT", SqlDbType.Money, 16); param_RECOUT.Value = 0; cmd.Parameters.Add(param_RECOUT);
                //TIMESTAMP
                SqlParameter param_TIMESTAMP2 = new SqlParameter("@TIMESTAMP2", SqlDbType.VarChar, 50); param_TIMESTAMP2.Value = DBNull.Value; cmd.Parameters.Add(param_TIMESTAMP2);
                //DeletedStatus
                SqlParameter param_DeletedStatus2 = new SqlParameter("@DeletedStatus2", SqlDbType.Int, 9); param_DeletedStatus2.Value = DBNull.Value; cmd.Parameters.Add(param_DeletedStatus2);
                //SynDatetime
                SqlParameter param_SynDatetime2 = new SqlParameter("@SynDatetime2", SqlDbType.DateTime, 9); param_SynDatetime2.Value = DateTime.Now; cmd.Parameters.Add(param_SynDatetime2);

                // Text is set again because the new command starts from its own defaults.
                cmd.CommandType = CommandType.Text;
                // The price insert's row count is discarded, and the value returned still comes
                // from the web insert.
                cmd.ExecuteNonQuery();

                // The store-link row records the opening stock for the product in store_id.
                // FK_STORE takes store_id exactly as passed, including 0, while the product's
                // DEFSTOREID turns 0 into NULL. stock is parsed like the prices, so "12" gives 12
                // and non-numeric text throws into the rollback path. The row's INACTIVE flag is
                // fixed at 0, whatever the product's own inactive status.
                cmd = new SqlCommand("INSERT INTO G_STORELINK([PK_LINKID]\r\n      ,[FK_PRODUCT]\r\n      ,[FK_STORE]\r\n      ,[STOCK]\r\n      ,[INACTIVE]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime]) VALUES(@PK_LINKID,@STOCK_FK_PRODUCT,@FK_STORE,@STOCK,@STOCK_INACTIVE,@TIMESTAMP5,@DeletedStatus5,@SynDatetime5)", con, trans);
                //PK_LINKID
                SqlParameter param_PK_LINKID = new SqlParameter("@PK_LINKID", SqlDbType.Int, 9); param_PK_LINKID.Value = pk_stock_id; cmd.Parameters.Add(param_PK_LINKID);
                //STOCK_FK_PRODUCT
                SqlParameter param_STOCK_FK_PRODUCT = new SqlParameter("@STOCK_FK_PRODUCT", SqlDbType.Int, 9); param_STOCK_FK_PRODUCT.Value = pk_id; cmd.Parameters.Add(param_STOCK_FK_PRODUCT);
                //FK_STORE
                SqlParameter param_FK_STORE = new SqlParameter("@FK_STORE", SqlDbType.Int, 9); param_FK_STORE.Value = store_id; cmd.Parameters.Add(param_FK_STORE);
                //STOCK
                SqlParameter param_STOCK = new SqlParameter("@STOCK", SqlDbType.Decimal, 8); param_STOCK.Value = Convert.ToDecimal(stock); cmd.Parameters.Add(param_STOCK);
                //STOCK_INACTIVE
                SqlParameter param_STOCK_INACTIVE = new SqlParameter("@STOCK_INACTIVE", SqlDbType.Bit, 1); param_STOCK_INACTIVE.Value = 0; cmd.Parameters.Add(param_STOCK_INACTIVE);
                //TIMESTAMP5
                SqlParameter param_TIMESTAMP5 = new SqlParameter("@TIMESTAMP5", SqlDbType.VarChar, 50); param_TIMESTAMP5.Value = DBNull.Value; cmd.Parameters.Add(param_TIMESTAMP5);
                //DeletedStatus5
                SqlParameter param_DeletedStatus5 = new SqlParameter("@DeletedStatus5", SqlDbType.Int, 9); param_DeletedStatus5.Value = DBNull.Value; cmd.Parameters.Add(param_DeletedStatus5);
                //SynDatetime5
                SqlParameter param_SynDatetime5 = new SqlParameter("@SynDatetime5", SqlDbType.DateTime, 9); param_SynDatetime5.Value = DateTime.Now; cmd.Parameters.Add(param_SynDatetime5);
                // The store-link command is built the same way as the others, with Text and the
                // shared transaction.
                cmd.CommandType = CommandType.Text;
                // This is the last statement inside the transaction, so all four rows are now
                // pending together.
                cmd.ExecuteNonQuery();

                // The commit runs only after all four inserts succeed. Before this point, no other
                // transaction sees the rows, at the default isolation level.
                trans.Commit();
            }
            catch
            {
                // Any exception from the inserts or parsing undoes every row written in this call.
                // The exception is swallowed, so its details are lost to the caller.
                trans.Rollback();
                // -1 is set again because ex_stat may already hold the web insert's row count when
                // a later step fails.
                ex_stat = -1;
            }
            finally
            {
                // The connection is closed on both the success path and the failure path. Dispose
                // on the next line also releases it to the pool.
                con.Close();
                // After disposal, con still refers to a dead connection until the next call
                // replaces it.
                con.Dispose();
                // This disposes whichever command was assigned last. Earlier commands in this call
                // are not disposed individually.
                cmd.Dispose();
            }

            // The result is the G_PRODONWEB row count after a commit, or -1 after any failure
            // inside the try.
            return ex_stat;
        }

        /// <summary>
        /// This method inserts one Site_Activities_Details row for a section id, section name,
        /// action and user id. It returns the affected-row count, normally 1. Unlike the product
        /// insert, it has no transaction and no catch, so failures are thrown to the caller.
        /// </summary>
        public int Site_Activities_Details_Insert(string secid, string sec, string act, string uid)
        {
            // Each call opens its own connection and overwrites the shared con field.
            con = new SqlConnection(ConnectionString);
            // The connection is always new, so this check always passes and Open always runs.
            if (con.State == ConnectionState.Closed)
            {
                // If Open fails, the exception leaves before the try, so the finally block does
                // not run for this call.
                con.Open();
            }

            // There is no catch here. The finally block closes the connection, and the exception
            // then continues to the caller with ex_stat unchanged.
            try
            {
                // The INSERT has no column list, so the table's column order must match these
                // eight values exactly. The command uses no transaction, so the row commits as
                // soon as it executes.
                cmd = new SqlCommand(@"INSERT INTO Site_Activities_Details VALUES(@ACT_ID,@SECTION_ID,@SECTION,@STATUS,@ACTION,@USERID,@REGDATE,@SYNCDATETIME)", con);
                // A new GUID string gives each activity row a distinct ACT_ID without reading the
                // table first.
                SqlParameter params_ACTID = new SqlParameter("@ACT_ID", SqlDbType.VarChar, 50); params_ACTID.Value = Guid.NewGuid().ToString(); cmd.Parameters.Add(params_ACTID);
                // secid and the other string arguments go in as given. A C# null leaves the
                // parameter unsupplied, and the insert throws.
                SqlParameter params_SECTIONID = new SqlParameter("@SECTION_ID", SqlDbType.VarChar, 50); params_SECTIONID.Value = secid; cmd.Parameters.Add(params_SECTIONID);
                SqlParameter params_SECTION = new SqlParameter("@SECTION", SqlDbType.VarChar, 50); params_SECTION.Value = sec; cmd.Parameters.Add(params_SECTION);
                // STATUS is fixed at 1 for every logged activity.
                SqlParameter params_STATUS = new SqlParameter("@STATUS", SqlDbType.Bit, 1); params_STATUS.Value = 1; cmd.Parameters.Add(params_STATUS);
                SqlParameter params_ACTION = new SqlParameter("@ACTION", SqlDbType.VarChar, 50); params_ACTION.Value = act; cmd.Parameters.Add(params_ACTION);
                SqlParameter params_USERID = new SqlParameter("@USERID", SqlDbType.VarChar, 50); params_USERID.Value = uid; cmd.Parameters.Add(params_USERID);
                // REGDATE records when this row was written, using local server time.
                SqlParameter params_REGDATE = new SqlParameter("@REGDATE", SqlDbType.DateTime, 9); params_REGDATE.Value = DateTime.Now; cmd.Parameters.Add(params_REGDATE);
                // SqlString.Null is a database null, so SYNCDATETIME is stored as NULL, unlike a
                // C# null, which would leave the parameter unsupplied.
                SqlParameter params_SYNCDATETIME = new SqlParameter("@SYNCDATETIME", SqlDbType.DateTime, 9); params_SYNCDATETIME.Value = System.Data.SqlTypes.SqlString.Null; cmd.Parameters.Add(params_SYNCDATETIME);
                // ex_stat takes the affected-row count, so a successful insert returns 1.
                ex_stat = cmd.ExecuteNonQuery();
            }
            finally
            {
                // The close runs whether or not the insert threw, so a failing call does not leak
                // the connection.
                con.Close();
                con.Dispose();
                // If the SqlCommand constructor itself threw, cmd would still hold the previous
                // call's command, which is disposed here instead.
                cmd.Dispose();
            }

            // The method reaches the return only when the insert did not throw, so the value is
            // the row count from this call.
            return ex_stat;
        }
    }
}
