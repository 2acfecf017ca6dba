/*
 * Writes one contact and its dependent rows to a SQL Server database inside a single transaction.
 * Insert_G_CONTAC adds a G_CONTAC row, one G_CPERS row per contact person and two G_DELI address
 * rows. Update_G_CONTAC changes the G_CONTAC row, updates or inserts each contact person by its
 * Online_Reference, and rewrites the two address rows. Both methods follow the same order: an
 * empty delivery street is replaced by the postal address, a new connection is opened, a
 * transaction begins, every command is bound to that connection and transaction, and the commit
 * comes only after the last address statement. Any exception rolls the whole set back, and the
 * method returns -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using SO.Class;

namespace Selronix.SevenOffice
{
    partial class SO_DataObject
    {
        /// <summary>
        /// Inserts a new contact with id cid into G_CONTAC, then its contact persons into G_CPERS,
        /// then a delivery and a postal row into G_DELI. The caller supplies every key (cid,
        /// contac_custid, each CPERSID, dlv_adr_id, pst_adr_id), because none is generated here. On
        /// success it returns the row count of the last statement, the postal address insert, so
        /// normally 1. On any exception it logs the message, rolls back and returns -1.
        /// </summary>
        public int Insert_G_CONTAC(string nm, string prv, string ph, string fax, string skypnm, string eml, string website, string entno, int cat, int cid,int default_payment,
            int newsletter_option,ContactPerson[] arr_contactperson,
       int dlv_adrtype, int dlv_countryid, string dlv_zipcode,string dlv_region, string dlv_city, string dlv_street,
       int postal_adrtype, int postal_countryid, string postal_zipcode,string postal_region, string postal_city, string postal_street,string _online_visma_customer_number,
        string _online_contac_reference,int dlv_adr_id,int pst_adr_id,int contac_custid)
        {
            // Starts at -1 so that a failure before any statement runs still reports the error
            // value.
            ex_stat = -1;
            // A blank delivery street means the postal address is reused for delivery. Zip code,
            // street, city and country are copied, but dlv_region keeps whatever the caller
            // passed.
            if(String.IsNullOrWhiteSpace(dlv_street))
            {
                dlv_zipcode = postal_zipcode;
                dlv_street = postal_street;
                dlv_city = postal_city;
                dlv_countryid = postal_countryid;
            }
            // A fresh connection is created on every call and stored in the shared con field. The
            // transaction and all commands below are tied to it.
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed) 
            { 
                con.Open();
            }
            // All four kinds of insert share this transaction, so a failure in a contact person or
            // address rolls back the G_CONTAC row as well.
            trans = con.BeginTransaction();
            try
            {
                // A category of 0 is stored as 1. Any other value, including a negative one,
                // passes through unchanged to DATA12.
                if (cat == 0) 
                {
                    cat = 1;
                }
                // A default payment of 0 is stored as 1 in DATA4. For example, an input of 0
                // writes 1, while an input of 5 writes 5.
                if (default_payment == 0)
                {
                    default_payment = 1;
                }

                // The 30 columns here must match the 30 parameters added below by name. A column
                // added to this list without its parameter makes SQL Server reject the command.
                cmd = new SqlCommand("INSERT INTO G_CONTAC(CONTID,CUSTID,NAME,PRIVATE,PHONE1,FAX1,SKYPENAME,EMAIL,WWW,ENTERNO," +
                 "DATA4,DATA12" +
                 ",INACTIV,TIMESTAMP,DeletedStatus,SynDatetime," +
                 "REGDATE,UPDATEDATETIME,STATUS,CLIMIT,CSTOP,DISC,CONT,VEND,VENDID,PHONE2,Email2,NOPOST" +
                 ",Online_Customer_Number,Online_Reference)" +
                 " VALUES(" +
                 "@CONTID,@CUSTID,@NAME,@PRIVATE,@PHONE1,@FAX1,@SKYPENAME,@EMAIL,@WWW,@ENTERNO,@DATA4,@DATA12,@INACTIV,@TIMESTAMP,@DeletedStatus,@SynDatetime" +
                 ",@REGDATE,@UPDATEDATETIME,@STATUS,@CLIMIT,@CSTOP,@DISC,@CONT,@VEND,@VENDID,@PHONE2,@Email2,@NOPOST" +
                 ",@Online_Customer_Number,@Online_Reference)", con, trans);

                // cid is the caller-chosen contact id. It is reused as CONTID of every contact
                // person and as SOURCEID of both address rows.
                SqlParameter p = new SqlParameter("@CONTID", System.Data.SqlDbType.Int, 9);
                p.Value = cid;
                cmd.Parameters.Add(p);

                // contac_custid is written as given. A duplicate is not checked here.
                SqlParameter p1 = new SqlParameter("@CUSTID", System.Data.SqlDbType.Int, 9);
                p1.Value = contac_custid;
                cmd.Parameters.Add(p1);

                // Null text is stored as an empty string, here and below: a parameter whose value
                // is null counts as not supplied and fails the insert.
                SqlParameter p2 = new SqlParameter("@NAME", System.Data.SqlDbType.VarChar, 50);
                p2.Value = nm ?? "";
                cmd.Parameters.Add(p2);

                // prv is parsed as an integer. "1" stores true, "0" stores false, null becomes 0,
                // and non-numeric text throws a FormatException that ends in rollback and -1.
                SqlParameter p3 = new SqlParameter("@PRIVATE", System.Data.SqlDbType.Bit, 1);
                p3.Value = Convert.ToInt32(prv);
                cmd.Parameters.Add(p3);

                SqlParameter p4 = new SqlParameter("@PHONE1", System.Data.SqlDbType.VarChar, 50);
                p4.Value = ph ?? "";
                cmd.Parameters.Add(p4);

                SqlParameter p5 = new SqlParameter("@FAX1", System.Data.SqlDbType.VarChar, 50);
                p5.Value = fax ?? "";
                cmd.Parameters.Add(p5);

                SqlParameter p6 = new SqlParameter("@SKYPENAME", System.Data.SqlDbType.VarChar, 50);
                p6.Value = skypnm ?? "";
                cmd.Parameters.Add(p6);


                SqlParameter p7 = new SqlParameter("@EMAIL", System.Data.SqlDbType.VarChar, 70);
                p7.Value = eml ?? "";
                cmd.Parameters.Add(p7);

                SqlParameter p8 = new SqlParameter("@WWW", System.Data.SqlDbType.VarChar, 70);
                p8.Value = website ?? "";
                cmd.Parameters.Add(p8);

                SqlParameter p9 = new SqlParameter("@ENTERNO", System.Data.SqlDbType.VarChar, 70);
                p9.Value = entno ?? "";
                cmd.Parameters.Add(p9);

                // DATA4 receives the payment value, already changed from 0 to 1 above.
                SqlParameter p10 = new SqlParameter("@DATA4", System.Data.SqlDbType.Int, 9);
                p10.Value = default_payment;
                cmd.Parameters.Add(p10);

                SqlParameter p11 = new SqlParameter("@DATA12", System.Data.SqlDbType.Int, 9);
                p11.Value = cat;
                cmd.Parameters.Add(p11);

                // A new contact is always written as active, with INACTIV 0 and STATUS "Active"
                // further down.
                SqlParameter p12 = new SqlParameter("@INACTIV", System.Data.SqlDbType.Bit, 1);
                p12.Value = 0;
                cmd.Parameters.Add(p12);

                SqlParameter p13 = new SqlParameter("@TIMESTAMP", System.Data.SqlDbType.VarChar, 50);
                p13.Value = "";
                cmd.Parameters.Add(p13);

                // SqlString.Null sends a database NULL. This differs from a C# null, which the
                // comment above the name parameter covers.
                SqlParameter p14 = new SqlParameter("@DeletedStatus", System.Data.SqlDbType.Int, 9);
                p14.Value = System.Data.SqlTypes.SqlString.Null;
                cmd.Parameters.Add(p14);

                // The three dates come from the local clock of the machine running this code. The
                // G_DELI rows further down use the server's getdate() instead.
                SqlParameter p15 = new SqlParameter("@SynDatetime", System.Data.SqlDbType.DateTime, 9);
                p15.Value = DateTime.Now;
                cmd.Parameters.Add(p15);

                SqlParameter p16 = new SqlParameter("@REGDATE", System.Data.SqlDbType.DateTime, 9);
                p16.Value = DateTime.Now;
                cmd.Parameters.Add(p16);

                SqlParameter p17 = new SqlParameter("@UPDATEDATETIME", System.Data.SqlDbType.DateTime, 9);
                p17.Value = DateTime.Now;
                cmd.Parameters.Add(p17);

                SqlParameter p18 = new SqlParameter("@STATUS", System.Data.SqlDbType.VarChar, 50);
                p18.Value = "Active";
                cmd.Parameters.Add(p18);

                // Credit limit and discount start at zero for every new contact.
                SqlParameter p19 = new SqlParameter("@CLIMIT", System.Data.SqlDbType.Decimal, 8);
                p19.Value = 0.00;
                cmd.Parameters.Add(p19);

                SqlParameter p20 = new SqlParameter("@CSTOP", System.Data.SqlDbType.Bit, 1);
                p20.Value = 0;
                cmd.Parameters.Add(p20);

                SqlParameter p21 = new SqlParameter("@DISC", System.Data.SqlDbType.Decimal, 8);
                p21.Value = 0.00;
                cmd.Parameters.Add(p21);

                // CONT is set to 1 and VEND to 0, so the row is stored as a contact and not as a
                // vendor.
                SqlParameter p22 = new SqlParameter("@CONT", System.Data.SqlDbType.Bit, 1);
                p22.Value = 1;
                cmd.Parameters.Add(p22);

                SqlParameter p23 = new SqlParameter("@VEND", System.Data.SqlDbType.Bit, 1);
                p23.Value = 0;
                cmd.Parameters.Add(p23);

                SqlParameter p24 = new SqlParameter("@VENDID", System.Data.SqlDbType.Int, 9);
                p24.Value = System.Data.SqlTypes.SqlString.Null;
                cmd.Parameters.Add(p24);

                SqlParameter p25 = new SqlParameter("@PHONE2", System.Data.SqlDbType.VarChar, 50);
                p25.Value = System.Data.SqlTypes.SqlString.Null;
                cmd.Parameters.Add(p25);

                SqlParameter p26 = new SqlParameter("@Email2", System.Data.SqlDbType.VarChar, 70);
                p26.Value = System.Data.SqlTypes.SqlString.Null;
                cmd.Parameters.Add(p26);
                // NOPOST takes newsletter_option as a bit: 0 stores 0 and any other integer stores
                // 1.
                SqlParameter p27 = new SqlParameter("@NOPOST", System.Data.SqlDbType.Bit, 1);
                p27.Value = newsletter_option;
                cmd.Parameters.Add(p27);
                // Both online values fall back to an empty string when null, like the other text
                // fields.
                SqlParameter p28 = new SqlParameter("@Online_Customer_Number", System.Data.SqlDbType.VarChar, 50);
                p28.Value = _online_visma_customer_number ?? "";
                cmd.Parameters.Add(p28);
                SqlParameter p29 = new SqlParameter("@Online_Reference", System.Data.SqlDbType.VarChar, 50);
                p29.Value = _online_contac_reference ?? "";
                cmd.Parameters.Add(p29);

                // The row count is kept in ex_stat, but each later statement overwrites it.
                ex_stat = cmd.ExecuteNonQuery();


                // The array is read before any null check. A null array throws here, after the
                // G_CONTAC insert, and the catch then rolls that insert back.
                if (arr_contactperson.Length > 0)
                {
                    foreach (ContactPerson cper in arr_contactperson)
                    {
                        // The trimmed name is cut to the 50 characters of the CONTNAME parameter.
                        // For example, a 60-character name keeps its first 50. The cut is written
                        // back to the caller's ContactPerson object. A null CONTNAME throws at
                        // Trim and rolls back everything.
                        if (cper.CONTNAME.Trim().Length > 50)
                        {
                            cper.CONTNAME = cper.CONTNAME.Trim().Substring(0, 50);
                        }
                        // A new SqlCommand is built for each person, so parameter names do not
                        // collide between iterations. The _cp suffixes keep them apart from the
                        // G_CONTAC parameter names.
                        cmd = new SqlCommand("INSERT INTO G_CPERS(" +
                            "[CPERSID]\r\n      ,[CONTID]\r\n      ,[FIRSTNAME]\r\n      ,[MIDDLENAME]\r\n      ,[LASTNAME]\r\n      ,[CONTNAME]\r\n      ,[SALUTATION]\r\n      ,[DATA16]\r\n      ,[DATA17]\r\n      ,[TITLE]\r\n      ,[TITLE2]\r\n      ,[PHONEWORK]\r\n      ,[PHONEWORK2]\r\n      ,[FAX]\r\n      ,[FAX2]\r\n      ,[CELLUAR]\r\n      ,[CELLUAR2]\r\n      ,[SKYPENAME]\r\n      ,[SKYPEINNO]\r\n      ,[EMAIL]\r\n      ,[EMAIL2]\r\n      ,[INACTIV]\r\n      ,[BDATE]\r\n      ,[BORN_NO]\r\n      ,[REGDATE]\r\n      ,[WWW]\r\n      ,[fk_picture]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime]\r\n      ,[STANDARD]\r\n      ,[Online_Reference])" +
                            " VALUES(" +
                            "@CPERSID,@CONTID_cp,@FIRSTNAME,@MIDDLENAME,@LASTNAME,@CONTNAME,@SALUTATION,@DATA16,@DATA17,@TITLE,@TITLE2,@PHONEWORK,@PHONEWORK2,@FAX,@FAX2,@CELLUAR,@CELLUAR2,@SKYPENAME_cp,@SKYPEINNO,@EMAIL_cp,@EMAIL2" +
                            ",@INACTIV_cp,@BDATE,@BORN_NO,@REGDATE_cp,@WWW_cp,@fk_picture,@TIMESTAMP_cp,@DeletedStatus_cp,@SynDatetime_cp" +
                            ",@STANDARD,@cp_Online_Reference)", con, trans);

                        SqlParameter cp = new SqlParameter("@CPERSID", System.Data.SqlDbType.Int, 9);
                        cp.Value = cper.CPERSID;
                        cmd.Parameters.Add(cp);

                        // Every person is linked to the contact just inserted through cid,
                        // whatever CONTID the ContactPerson object holds.
                        SqlParameter cp1 = new SqlParameter("@CONTID_cp", System.Data.SqlDbType.Int, 9);
                        cp1.Value = cid;
                        cmd.Parameters.Add(cp1);

                        SqlParameter cp2 = new SqlParameter("@FIRSTNAME", System.Data.SqlDbType.VarChar, 60);
                        cp2.Value = cper.FIRSTNAME ?? "";
                        cmd.Parameters.Add(cp2);

                        SqlParameter cp3 = new SqlParameter("@MIDDLENAME", System.Data.SqlDbType.VarChar, 60);
                        cp3.Value = cper.MIDDLENAME ?? "";
                        cmd.Parameters.Add(cp3);

                        SqlParameter cp4 = new SqlParameter("@LASTNAME", System.Data.SqlDbType.VarChar, 60);
                        cp4.Value = cper.LASTNAME ?? "";
                        cmd.Parameters.Add(cp4);

                        // CONTNAME is trimmed again here, so names of 50 characters or fewer are
                        // also stored without surrounding spaces.
                        SqlParameter cp5 = new SqlParameter("@CONTNAME", System.Data.SqlDbType.VarChar, 50);
                        cp5.Value = cper.CONTNAME.Trim();
                        cmd.Parameters.Add(cp5);

                        SqlParameter cp6 = new SqlParameter("@SALUTATION", System.Data.SqlDbType.VarChar, 50);
                        cp6.Value = cper.SALUTATION ?? "";
                        cmd.Parameters.Add(cp6);

                        // DATA16 and DATA17 are copied from the person object as they are.
                        SqlParameter cp7 = new SqlParameter("@DATA16", System.Data.SqlDbType.Int, 9);
                        cp7.Value = cper.DATA16;
                        cmd.Parameters.Add(cp7);

                        SqlParameter cp8 = new SqlParameter("@DATA17", System.Data.SqlDbType.Int, 9);
                        cp8.Value = cper.DATA17;
                        cmd.Parameters.Add(cp8);

                        // TITLE and TITLE2 are always written as empty strings, not taken from the
                        // person.
                        SqlParameter cp9 = new SqlParameter("@TITLE", System.Data.SqlDbType.VarChar, 50);
                        cp9.Value = "";
                        cmd.Parameters.Add(cp9);

                        SqlParameter cp10 = new SqlParameter("@TITLE2", System.Data.SqlDbType.VarChar, 50);
                        cp10.Value = "";
                        cmd.Parameters.Add(cp10);

                        SqlParameter cp11 = new SqlParameter("@PHONEWORK", System.Data.SqlDbType.VarChar, 50);
                        cp11.Value = cper.PHONEWORK ?? "";
                        cmd.Parameters.Add(cp11);

                        SqlParameter cp12 = new SqlParameter("@PHONEWORK2", System.Data.SqlDbType.VarChar, 50);
                        cp12.Value = cper.PHONEWORK2 ?? "";
                        cmd.Parameters.Add(cp12);

                        SqlParameter cp13 = new SqlParameter("@FAX", System.Data.SqlDbType.VarChar, 50);
                        cp13.Value = cper.FAX ?? "";
                        cmd.Parameters.Add(cp13);

                        SqlParameter cp14 = new SqlParameter("@FAX2", System.Data.SqlDbType.VarChar, 50);
                        cp14.Value = cper.FAX2 ?? "";
                        cmd.Parameters.Add(cp14);

                        SqlParameter cp15 = new SqlParameter("@CELLUAR", System.Data.SqlDbType.VarChar, 50);
                        cp15.Value = cper.CELLUAR ?? "";
                        cmd.Parameters.Add(cp15);

                        SqlParameter cp16 = new SqlParameter("@CELLUAR2", System.Data.SqlDbType.VarChar, 50);
                        cp16.Value = cper.CELLUAR2 ?? "";
                        cmd.Parameters.Add(cp16);

                        SqlParameter cp17 = new SqlParameter("@SKYPENAME_cp", System.Data.SqlDbType.VarChar, 50);
                        cp17.Value = cper.SKYPENAME ?? "";
                        cmd.Parameters.Add(cp17);

                        SqlParameter cp18 = new SqlParameter("@SKYPEINNO", System.Data.SqlDbType.VarChar, 50);
                        cp18.Value = cper.SKYPEINNO ?? "";
                        cmd.Parameters.Add(cp18);

                        SqlParameter cp19 = new SqlParameter("@EMAIL_cp", System.Data.SqlDbType.VarChar, 70);
                        cp19.Value = cper.EMAIL ?? "";
                        cmd.Parameters.Add(cp19);

                        SqlParameter cp20 = new SqlParameter("@EMAIL2", System.Data.SqlDbType.VarChar, 70);
                        cp20.Value = cper.EMAIL2 ?? "";
                        cmd.Parameters.Add(cp20);

                        // INACTIV comes from the person, so a contact person can be stored as
                        // inactive even though the contact itself is active.
                        SqlParameter cp21 = new SqlParameter("@INACTIV_cp", System.Data.SqlDbType.Bit, 1);
                        cp21.Value = cper.INACTIV;
                        cmd.Parameters.Add(cp21);

                        // No birth date is stored. BDATE is sent as a database NULL.
                        SqlParameter cp22 = new SqlParameter("@BDATE", System.Data.SqlDbType.DateTime, 8);
                        cp22.Value = System.Data.SqlTypes.SqlString.Null;
                        cmd.Parameters.Add(cp22);

                        SqlParameter cp23 = new SqlParameter("@BORN_NO", System.Data.SqlDbType.VarChar, 50);
                        cp23.Value = cper.BORN_NO ?? "";
                        cmd.Parameters.Add(cp23);

                        // REGDATE and SynDatetime of the person use the local clock, like the
                        // contact's dates.
                        SqlParameter cp24 = new SqlParameter("@REGDATE_cp", System.Data.SqlDbType.DateTime, 8);
                        cp24.Value = DateTime.Now;
                        cmd.Parameters.Add(cp24);

                        SqlParameter cp25 = new SqlParameter("@WWW_cp", System.Data.SqlDbType.VarChar, 70);
                        cp25.Value = cper.WWW ?? "";
                        cmd.Parameters.Add(cp25);

                        SqlParameter cp26 = new SqlParameter("@fk_picture", System.Data.SqlDbType.Int, 9);
                        cp26.Value = System.Data.SqlTypes.SqlString.Null;
                        cmd.Parameters.Add(cp26);

                        SqlParameter cp27 = new SqlParameter("@TIMESTAMP_cp", System.Data.SqlDbType.VarChar, 100);
                        cp27.Value = "";
                        cmd.Parameters.Add(cp27);

                        SqlParameter cp28 = new SqlParameter("@DeletedStatus_cp", System.Data.SqlDbType.Int, 9);
                        cp28.Value = System.Data.SqlTypes.SqlString.Null;
                        cmd.Parameters.Add(cp28);

                        SqlParameter cp29 = new SqlParameter("@SynDatetime_cp", System.Data.SqlDbType.DateTime, 9);
                        cp29.Value = DateTime.Now;
                        cmd.Parameters.Add(cp29);

                        // Every inserted person is marked STANDARD = 1, so a contact with several
                        // persons gets several rows flagged this way.
                        SqlParameter cp30 = new SqlParameter("@STANDARD", System.Data.SqlDbType.Bit, 1);
                        cp30.Value = 1;
                        cmd.Parameters.Add(cp30);
                        // The person's Online_Reference is its CPERSID as text, for example 42
                        // becomes "42". Update_G_CONTAC looks persons up by this value.
                        SqlParameter cp31 = new SqlParameter("@cp_Online_Reference", System.Data.SqlDbType.VarChar, 50);
                        cp31.Value = cper.CPERSID.ToString();
                        cmd.Parameters.Add(cp31);
                        // Each person's insert overwrites ex_stat, so only the last statement's
                        // count survives.
                        ex_stat = cmd.ExecuteNonQuery();

                    }

                }

                // The delivery address is inserted with SOURCETYPE 1 and SOURCEID cid. Ids,
                // address type and country are joined into the SQL text, while the text fields go
                // in as parameters. For example, dlv_adr_id 15, type 1, cid 200 and country 3 give
                // VALUES(15,1,1,200,3,@ZIPCODE,...).
                cmd = new SqlCommand("INSERT INTO G_DELI(" +
                    "[ADDRESSID]\r\n      ,[SOURCETYPE]\r\n      ,[ADRTYPE]\r\n      ,[SOURCEID]\r\n      ,[DATA56]\r\n      ,[ZIPCODE]\r\n      ,[REGION]\r\n      ,[CITY]\r\n      ,[STREET]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime])" +
                    " VALUES(" + dlv_adr_id.ToString() + ",1," + dlv_adrtype + "," + cid + "," + dlv_countryid + ",@ZIPCODE,@REGION,@CITY,@STREET,'',null,getdate())", con, trans);
                // These parameters have no size, so the provider infers it from each value. Null
                // text becomes an empty string.
                cmd.Parameters.Add("@ZIPCODE", SqlDbType.VarChar).Value = dlv_zipcode ?? "";
                cmd.Parameters.Add("@REGION", SqlDbType.VarChar).Value = dlv_region ?? "";
                cmd.Parameters.Add("@CITY", SqlDbType.VarChar).Value = dlv_city ?? "";
                cmd.Parameters.Add("@STREET", SqlDbType.VarChar).Value = dlv_street ?? "";

                ex_stat = cmd.ExecuteNonQuery();

                // The postal address uses the same statement shape with pst_adr_id, postal_adrtype
                // and postal_countryid. Both rows point to the same contact through cid.
                cmd = new SqlCommand("INSERT INTO G_DELI(" +
                  "[ADDRESSID]\r\n      ,[SOURCETYPE]\r\n      ,[ADRTYPE]\r\n      ,[SOURCEID]\r\n      ,[DATA56]\r\n      ,[ZIPCODE]\r\n      ,[REGION]\r\n      ,[CITY]\r\n      ,[STREET]\r\n      ,[TIMESTAMP]\r\n      ,[DeletedStatus]\r\n      ,[SynDatetime])" +
                  " VALUES(" + pst_adr_id.ToString() + ",1," + postal_adrtype + "," + cid + "," + postal_countryid + ",@ZIPCODE,@REGION,@CITY,@STREET,'',null,getdate())", con, trans);
                cmd.Parameters.Add("@ZIPCODE", SqlDbType.VarChar).Value = postal_zipcode ?? "";
                cmd.Parameters.Add("@REGION", SqlDbType.VarChar).Value = postal_region ?? "";
                cmd.Parameters.Add("@CITY", SqlDbType.VarChar).Value = postal_city ?? "";
                cmd.Parameters.Add("@STREET", SqlDbType.VarChar).Value = postal_street ?? "";

                // This last insert sets the value the method returns: 1 when the postal row is
                // written.
                ex_stat = cmd.ExecuteNonQuery();
                // The commit comes only after every contact, person and address statement has
                // succeeded.
                trans.Commit();

                con.Close();
                con.Dispose();
                cmd.Dispose();

                // The finally block still runs after this return and closes and disposes the
                // connection again.
                return ex_stat;

            }
            catch (Exception ex)
            {
                // The failure is logged through SO_ErrorHandler.MakeEntry with the exception
                // message appended, before the transaction is rolled back.
                errhndlr_obj = new SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Feil ved lagring av kontakt : " + ex.Message + "\n");
                // Undoes every insert made on this call, including the G_CONTAC row, so no partial
                // contact remains.
                trans.Rollback();
                con.Close();
                con.Dispose();
                ex_stat = -1;
                return ex_stat;
            }
            finally
            {
                // Runs on both paths, so the connection is released even when the try or catch
                // block returns early.
                con.Close();
                con.Dispose();
            }


        }

        /// <summary>
        /// Updates an existing contact identified by cid and synchronises its persons and addresses
        /// in one transaction. It returns 1 after a commit, even if the UPDATE statements matched
        /// no rows. It returns -1 on any exception, and unlike the insert it writes no log entry.
        /// </summary>
        public int Update_G_CONTAC(string nm, string prv, string ph, string fax, string skypnm, string eml, string website, string entno, int cat, int cid, int default_payment,
            int newsletter_option, ContactPerson[] arr_contactperson,
           int dlv_adrtype, int dlv_countryid, string dlv_zipcode, string dlv_region, string dlv_city, string dlv_street,
           int postal_adrtype, int postal_countryid, string postal_zipcode, string postal_region, string postal_city, string postal_street
           , string _online_visma_customer_number,
        string _online_contac_reference,int contac_custid)
        {
            // The initial -1 and the fallback from a blank delivery street to the postal address
            // behave as in the insert. Here too dlv_region is not replaced, though the address
            // update below does not write REGION at all.
            ex_stat = -1;
            if (string.IsNullOrWhiteSpace(dlv_street))
            {
                dlv_zipcode = postal_zipcode;
                dlv_street = postal_street;
                dlv_city = postal_city;
                dlv_countryid = postal_countryid;
            }
            con = new SqlConnection(ConnectionString);
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            // An empty command is created before the try, so cmd already holds an object when the
            // finally block disposes it.
            cmd = new SqlCommand();
            trans = con.BeginTransaction();
            try
            {
                // cat and default_payment are changed from 0 to 1 as in the insert, but the UPDATE
                // below sets neither DATA12 nor DATA4.
                if (cat == 0)
                {
                    cat = 1;
                }
                if (default_payment == 0)
                {
                    default_payment = 1;
                }
                // Only name, private flag, phone, email, website, enterprise number, active state,
                // customer number, online reference and CUSTID are rewritten. Fax, Skype name and
                // the other G_CONTAC columns keep their stored values.
                cmd = new SqlCommand("UPDATE G_CONTAC set CUSTID=@CUSTID,NAME=@NAME,PRIVATE=@PRIVATE,PHONE1=@PHONE1,EMAIL=@EMAIL,WWW=@WWW,ENTERNO=@ENTERNO,INACTIV=@INACTIV" +
                     ",Online_Customer_Number=@Online_Customer_Number,Online_Reference=@Online_Reference,Status='Active'" +
                    " where CONTID=@CONTID", con, trans);

                SqlParameter p = new SqlParameter("@CONTID", System.Data.SqlDbType.Int, 9);
                p.Value = cid;
                cmd.Parameters.Add(p);

                SqlParameter p1 = new SqlParameter("@CUSTID", System.Data.SqlDbType.Int, 9);
                p1.Value = contac_custid;
                cmd.Parameters.Add(p1);

                // Null text is stored as an empty string, as in the insert.
                SqlParameter p2 = new SqlParameter("@NAME", System.Data.SqlDbType.VarChar, 50);
                p2.Value = nm ?? "";
                cmd.Parameters.Add(p2);

                // prv is parsed as in the insert. Non-numeric text throws and leads to rollback
                // and -1.
                SqlParameter p3 = new SqlParameter("@PRIVATE", System.Data.SqlDbType.Bit, 1);
                p3.Value = Convert.ToInt32(prv);
                cmd.Parameters.Add(p3);

                SqlParameter p4 = new SqlParameter("@PHONE1", System.Data.SqlDbType.VarChar, 50);
                p4.Value = ph ?? "";
                cmd.Parameters.Add(p4);

               
                SqlParameter p7 = new SqlParameter("@EMAIL", System.Data.SqlDbType.VarChar, 70);
                p7.Value = eml ?? "";
                cmd.Parameters.Add(p7);

                SqlParameter p8 = new SqlParameter("@WWW", System.Data.SqlDbType.VarChar, 70);
                p8.Value = website ?? "";
                cmd.Parameters.Add(p8);

                SqlParameter p9 = new SqlParameter("@ENTERNO", System.Data.SqlDbType.VarChar, 70);
                p9.Value = entno ?? "";
                cmd.Parameters.Add(p9);
                // Saving a contact always reactivates it: INACTIV is set to 0 and Status to
                // 'Active'.
                SqlParameter p12 = new SqlParameter("@INACTIV", System.Data.SqlDbType.Bit, 1);
                p12.Value = 0;
                cmd.Parameters.Add(p12);
                SqlParameter p28 = new SqlParameter("@Online_Customer_Number", System.Data.SqlDbType.VarChar, 50);
                p28.Value = _online_visma_customer_number ?? "";
                cmd.Parameters.Add(p28);
                SqlParameter p29 = new SqlParameter("@Online_Reference", System.Data.SqlDbType.VarChar, 50);
                p29.Value = _online_contac_reference ?? "";
                cmd.Parameters.Add(p29);
                // The number of rows matched is not checked. A cid with no G_CONTAC row still lets
                // the method go on and return 1.
                ex_stat = cmd.ExecuteNonQuery();

                // A null array throws here after the contact update, which the catch then rolls
                // back.
                if (arr_contactperson.Length > 0)
                {
                    foreach (ContactPerson cper in arr_contactperson)
                    {
                        // CONTNAME is trimmed and cut to 50 characters as in the insert, and the
                        // change is written back to the caller's object.
                        if (cper.CONTNAME.Trim().Length > 50)
                        {
                            cper.CONTNAME = cper.CONTNAME.Trim().Substring(0, 50);
                        }
                        cmd = new SqlCommand();
                        cmd.Connection = con;
                        cmd.Transaction = trans;
                        // The SQL first checks whether a G_CPERS row has this Online_Reference,
                        // reading under NOLOCK. If one exists, it rewrites the id, contact link,
                        // names, work phone, mobile, email and active flag. Otherwise it inserts a
                        // new person with DATA16 and DATA17 fixed at 1 and both dates from
                        // getdate(). Middle name, salutation, titles and the other person columns
                        // are never written on this path.
                        cmd.CommandText = @"
IF EXISTS(SELECT 1 FROM g_cpers WITH(NOLOCK)
          WHERE Online_Reference=@cp_Online_Reference)
    BEGIN
       
UPDATE G_CPERS set CPERSID=@CPERSID,CONTID=@CONTID_cp,FIRSTNAME=@FIRSTNAME,LASTNAME=@LASTNAME,CONTNAME=@CONTNAME,PHONEWORK=@PHONEWORK,CELLUAR=@CELLUAR,EMAIL=@EMAIL_cp,INACTIV=@INACTIV_cp where Online_Reference=@cp_Online_Reference
    END
ELSE
    BEGIN
        INSERT INTO G_CPERS([CPERSID]
      ,[CONTID]
      ,[FIRSTNAME]
     
      ,[LASTNAME]
      ,[CONTNAME]
     
      ,[DATA16]
      ,[DATA17]
      
      ,[PHONEWORK]
    
      ,[CELLUAR]
    
      ,[EMAIL]
      
      ,[INACTIV]
     
      ,[REGDATE]
      ,[SynDatetime]
      
      ,[Online_Reference]) VALUES(@CPERSID,@CONTID_cp,@FIRSTNAME,@LASTNAME,@CONTNAME,1,1,@PHONEWORK,@CELLUAR,@EMAIL_cp,@INACTIV_cp,getdate(),getdate(),@cp_Online_Reference)
    END";


                        SqlParameter cp = new SqlParameter("@CPERSID", System.Data.SqlDbType.Int, 9);
                        cp.Value = cper.CPERSID;
                        cmd.Parameters.Add(cp);

                        // Unlike the insert, the contact link comes from cper.CONTID, not from
                        // cid. The caller must set it to the contact being saved.
                        SqlParameter cp1 = new SqlParameter("@CONTID_cp", System.Data.SqlDbType.Int, 9);
                        cp1.Value = cper.CONTID;
                        cmd.Parameters.Add(cp1);

                        SqlParameter cp2 = new SqlParameter("@FIRSTNAME", System.Data.SqlDbType.VarChar, 60);
                        cp2.Value = cper.FIRSTNAME ?? "";
                        cmd.Parameters.Add(cp2);

                        SqlParameter cp4 = new SqlParameter("@LASTNAME", System.Data.SqlDbType.VarChar, 60);
                        cp4.Value = cper.LASTNAME ?? "";
                        cmd.Parameters.Add(cp4);

                        SqlParameter cp5 = new SqlParameter("@CONTNAME", System.Data.SqlDbType.VarChar, 50);
                        cp5.Value = cper.CONTNAME.Trim();
                        cmd.Parameters.Add(cp5);

                        SqlParameter cp11 = new SqlParameter("@PHONEWORK", System.Data.SqlDbType.VarChar, 50);
                        cp11.Value = cper.PHONEWORK ?? "";
                        cmd.Parameters.Add(cp11);

                        SqlParameter cp15 = new SqlParameter("@CELLUAR", System.Data.SqlDbType.VarChar, 50);
                        cp15.Value = cper.CELLUAR ?? "";
                        cmd.Parameters.Add(cp15);

                        SqlParameter cp19 = new SqlParameter("@EMAIL_cp", System.Data.SqlDbType.VarChar, 70);
                        cp19.Value = cper.EMAIL ?? "";
                        cmd.Parameters.Add(cp19);

                        SqlParameter cp21 = new SqlParameter("@INACTIV_cp", System.Data.SqlDbType.Bit, 1);
                        cp21.Value = cper.INACTIV;
                        cmd.Parameters.Add(cp21);

                        // The lookup key is CPERSID as text, the same value the insert stores. For
                        // example, a person with CPERSID 42 matches the row whose Online_Reference
                        // is "42".
                        SqlParameter cp31 = new SqlParameter("@cp_Online_Reference", System.Data.SqlDbType.VarChar, 50);
                        cp31.Value = cper.CPERSID.ToString();
                        cmd.Parameters.Add(cp31);
                        // The count from this statement is discarded later, because the method
                        // returns a fixed 1 on success.
                        ex_stat = cmd.ExecuteNonQuery();

                    }

                }

                // Rewrites zip code, city and street of every G_DELI row with SOURCEID cid and
                // ADRTYPE 1. The address ids, country, region and the dlv_adrtype argument are not
                // used here.
                cmd = new SqlCommand("UPDATE G_DELI SET  ZIPCODE=@ZIPCODE,CITY=@CITY,STREET=@STREET" +
                    " where SOURCEID=" + cid + " and ADRTYPE=1", con, trans);
                cmd.Parameters.Add("@ZIPCODE", SqlDbType.VarChar).Value = dlv_zipcode ?? "";
                cmd.Parameters.Add("@CITY", SqlDbType.VarChar).Value = dlv_city ?? "";
                cmd.Parameters.Add("@STREET", SqlDbType.VarChar).Value = dlv_street ?? "";

                ex_stat = cmd.ExecuteNonQuery();

                // The postal address is matched on ADRTYPE 2, a fixed value independent of
                // postal_adrtype. If no such row exists, nothing is inserted and the statement
                // simply changes zero rows.
                cmd = new SqlCommand("UPDATE G_DELI SET ZIPCODE=@ZIPCODE,CITY=@CITY,STREET=@STREET " +
                    "where SOURCEID=" + cid + " and ADRTYPE=2", con, trans);
                cmd.Parameters.Add("@ZIPCODE", SqlDbType.VarChar).Value = postal_zipcode ?? "";
                cmd.Parameters.Add("@CITY", SqlDbType.VarChar).Value = postal_city ?? "";
                cmd.Parameters.Add("@STREET", SqlDbType.VarChar).Value = postal_street ?? "";
                ex_stat = cmd.ExecuteNonQuery();

                // The commit comes only after the contact, all persons and both address updates
                // have run without an exception.
                trans.Commit();

                // Success is reported as a constant 1, replacing whatever row count the last
                // statement left in ex_stat.
                return ex_stat = 1;

            }
            catch
            {

                // Any exception undoes every update on this call. The exception itself is
                // discarded and only -1 reaches the caller.
                trans.Rollback();

                return ex_stat = -1;
            }
            finally
            {
                // Runs after both return paths and releases the connection, transaction and last
                // command built on this call.
                con.Close();
                trans.Dispose();
                con.Dispose();
                cmd.Dispose();
            }


        }
    }
}
