/*
 * Pushes local POS contacts and their contact persons to a remote CRM through SOAP proxy classes,
 * in two passes inside Sync_Contac_POS_SO. The first pass takes the rows of
 * Fetch_Webshop_Contac_Listing(-1), finds each company by CUSTID, and either creates it or
 * replaces its type, e-mail and phone. It then creates the contact persons the remote side lacks
 * and links them to the company with relations. The second pass takes
 * Fetch_Webshop_Contac_Listing_To_Be_Updated rows and rewrites only companies already found
 * remotely, creating or updating each of their persons and passing the row's activity to the data
 * layer. Working state such as the proxies, search parameters, result arrays and remote ids lives
 * in class members shared by both passes, and a company is always saved before its persons because
 * their CustomerId and relations need its remote Id.
 */
using SO.Service_Ref_CompanyService;

namespace Selronix.SevenOffice
{
    partial class SO_Synchronization
    {

        /// <summary>
        /// Returns true on every path that does not throw, including when nothing was fetched or
        /// Authenticate returned false. Nothing in this method catches exceptions, so an exception
        /// from any remote call, data call or conversion ends the whole run at that row. Rows
        /// handled before it are already written on both sides.
        /// </summary>
        public  bool Sync_Contac_POS_SO()
        {

            // Waits one second before the first log entry. The method pauses with Thread.Sleep at
            // several points between remote calls, blocking the calling thread each time.
            System.Threading.Thread.Sleep(1000);
            // Every log entry is written through a newly created SO_ErrorHandler with MakeEntry,
            // and errhndlr_obj only ever holds the latest one.
            errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
            errhndlr_obj.MakeEntry("Synkroniserer kontakt fra POS til SO\n");

            errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
            errhndlr_obj.MakeEntry("Henter kontakter....\n");

            // The fetch result alone decides what happens next, including null.
            dtb_cnt = new SO_DataObject().Fetch_Webshop_Contac_Listing(-1);

            // A null or empty listing only logs a message and skips the first pass. The second
            // pass below still runs.
            if (dtb_cnt == null || dtb_cnt.Rows.Count == 0)
            {
                errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Ingen kontakt funnet å synkronisere\n");
            }
            else
            {
                // Authenticate runs only when there is something to send. When it returns false,
                // this pass ends with no log entry and no remote call, and the method goes on to
                // the second pass. The proxies below all take the member _CookieContainer, so
                // every remote call uses whatever cookies it holds after this call.
                bl = Authenticate();

                if (bl)
                {

                    errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
                    errhndlr_obj.MakeEntry("Totalt antall kontakter funnet: " + dtb_cnt.Rows.Count.ToString() + "\n");

                    // Sized to the row count, but every save below replaces it with a new
                    // one-element array, so companies are saved one call per row.
                    arr_cmplist_To_Sync = new SO.Service_Ref_CompanyService.Company[dtb_cnt.Rows.Count];

                    _count = 0;

                    // Each row makes its own round of remote calls: up to two company lookups, one
                    // company save, one lookup per person row plus a save for each new person, and
                    // at most one relation save.
                    foreach (System.Data.DataRow dr in dtb_cnt.Rows)
                    {
                        // The counter and the relations are reset for every contact, so they never
                        // carry over across rows.
                        _count = 0;
                        arr_relation = new Relation[0];
                        errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
                        // The CONTID value is concatenated as an object, so a DBNull there prints
                        // as empty text instead of throwing.
                        errhndlr_obj.MakeEntry("Synkroniserer kontakt Id: " + dr["CONTID"] + "   kontakt navn:" + dr["NAME"].ToString().Trim() + "\n");

                        // A new company proxy per row, pointed at the company service endpoint and
                        // sharing the member cookie container.
                        cmp_service_obj = new SO.Service_Ref_CompanyService.CompanyService();
                        cmp_service_obj.Url = "https://api.24sevenoffice.com/CRM/Company/V001/CompanyService.asmx";
                        cmp_service_obj.CookieContainer = _CookieContainer;
                        cmp_search_param = new CompanySearchParameters();

                        // The first lookup matches the local CUSTID against the remote ExternalId.
                        // Only the fields listed in req_cmp_fields come back, so the returned objects
                        // are partial.
                        cmp_search_param.ExternalId = dr["CUSTID"].ToString();
                        var req_cmp_fields = new string[] { "Id", "Name", "ExternalId", "NickName" };
                        // -1 is the infinite timeout for these web-service proxies, so the lookup
                        // and later saves on this proxy wait as long as the server takes. The
                        // update branch reuses this same proxy and so inherits the setting.
                        cmp_service_obj.Timeout = -1;
                        // Only the first element of the returned array is ever used. An empty
                        // array means no company carries this CUSTID as its ExternalId.
                        arr_cmplist = cmp_service_obj.GetCompanies(cmp_search_param, req_cmp_fields);

                        // This is the fallback when no ExternalId matches: the same CUSTID is
                        // parsed as an integer and used as the remote CompanyId. For CUSTID "1042"
                        // with no ExternalId match, the second search asks for company 1042.
                        // Convert.ToInt32 throws FormatException for a non-numeric CUSTID, which
                        // ends the run.
                        if (arr_cmplist.Length == 0)
                        {
                            System.Threading.Thread.Sleep(500);
                            cmp_search_param = new CompanySearchParameters();
                            cmp_search_param.CompanyId = System.Convert.ToInt32(dr["CUSTID"].ToString());
                            arr_cmplist = cmp_service_obj.GetCompanies(cmp_search_param, req_cmp_fields);
                        }

                        // If both lookups return nothing, the company is created from the row.
                        // Otherwise the else branch edits the matched one.
                        if (arr_cmplist.Length == 0)
                        {
                            cmp_obj = new SO.Service_Ref_CompanyService.Company();
                            cmp_obj.OrganizationNumber = dr["ENTERNO"].ToString().Trim();
                            // A name longer than 200 characters after trimming is cut to its first
                            // 199 characters, while a trimmed name of exactly 200 is kept whole.
                            // For example, a 250-character name is sent as 199 characters.
                            cmp_obj.Name = (dr["NAME"].ToString().Trim().Length > 200) ? dr["NAME"].ToString().Trim().Substring(0, 199) : dr["NAME"].ToString().Trim();
                            // NickName carries the local CONTID and ExternalId the trimmed CUSTID.
                            // ExternalId is the field the first lookup matches on a later run.
                            cmp_obj.NickName = dr["CONTID"].ToString().Trim();
                            cmp_obj.ExternalId = dr["CUSTID"].ToString().Trim();
                            // The postal columns fill both the Post and Visit addresses, and the
                            // delivery columns fill both Delivery and Invoice, each as its own
                            // Address object.
                            cmp_addresses = new Addresses();

                            cmp_address = new Address();
                            // The zip code goes into PostalCode and the region into PostalArea.
                            cmp_address.PostalCode = dr["POSTAL_ZIPCODE"].ToString();
                            cmp_address.Street = dr["POSTAL_STREET"].ToString();
                            cmp_address.PostalArea = dr["POSTAL_REGION"].ToString();
                            cmp_address.City = dr["POSTAL_CITY"].ToString();
                            cmp_addresses.Post = cmp_address;

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["POSTAL_ZIPCODE"].ToString();
                            cmp_address.Street = dr["POSTAL_STREET"].ToString();
                            cmp_address.PostalArea = dr["POSTAL_REGION"].ToString();
                            cmp_address.City = dr["POSTAL_CITY"].ToString();
                            cmp_addresses.Visit = cmp_address;

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["DLV_ZIPCODE"].ToString();
                            cmp_address.Street = dr["DLV_STREET"].ToString();
                            cmp_address.PostalArea = dr["DLV_REGION"].ToString();
                            cmp_address.City = dr["DLV_CITY"].ToString();
                            cmp_addresses.Delivery = cmp_address;

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["DLV_ZIPCODE"].ToString();
                            cmp_address.Street = dr["DLV_STREET"].ToString();
                            cmp_address.PostalArea = dr["DLV_REGION"].ToString();
                            cmp_address.City = dr["DLV_CITY"].ToString();
                            cmp_addresses.Invoice = cmp_address;

                            cmp_obj.Addresses = cmp_addresses;

                            cmp_obj.Url = dr["WWW"].ToString().Trim();

                            // The PRIVATE column picks the company type and which e-mail and phone
                            // slots are filled. Every slot gets the same EMAIL or PHONE1 value.
                            // Convert.ToBoolean throws on a DBNull value, so a row with PRIVATE
                            // unset stops the run.
                            if (System.Convert.ToBoolean(dr["PRIVATE"]))
                            {
                                cmp_obj.Type = CompanyType.Consumer;
                                emladrs_obj = new EmailAddresses();
                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Home = emladr_obj;

                                emladr_obj = new EmailAddress();
                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Primary = emladr_obj;

                                cmp_obj.EmailAddresses = emladrs_obj;

                                phnumbers_obj = new PhoneNumbers();
                                phnumber_obj = new PhoneNumber();

                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Home = phnumber_obj;

                                phnumber_obj = new PhoneNumber();
                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Primary = phnumber_obj;
                                cmp_obj.PhoneNumbers = phnumbers_obj;
                            }
                            else
                            {
                                // A business company gets the e-mail as Invoice and Primary and
                                // PHONE1 as Mobile and Work. A consumer, above, gets Home and
                                // Primary for both.
                                cmp_obj.Type = CompanyType.Business;
                                emladrs_obj = new EmailAddresses();
                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Invoice = emladr_obj;

                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Primary = emladr_obj;

                                cmp_obj.EmailAddresses = emladrs_obj;

                                phnumbers_obj = new PhoneNumbers();
                                phnumber_obj = new PhoneNumber();

                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Mobile = phnumber_obj;

                                phnumber_obj = new PhoneNumber();
                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Work = phnumber_obj;

                                cmp_obj.PhoneNumbers = phnumbers_obj;
                            }

                            arr_cmplist_To_Sync = new SO.Service_Ref_CompanyService.Company[1];
                            arr_cmplist_To_Sync[0] = cmp_obj;

                            // Waits a second, then saves the single company through the proxy that
                            // already has no timeout limit.
                            System.Threading.Thread.Sleep(1000);
                            cmp_service_obj.Timeout = -1;
                            // SaveCompanies returns an array, and only its first element is read
                            // to obtain the new remote Id.
                            arr_cmplist = cmp_service_obj.SaveCompanies(arr_cmplist_To_Sync);

                            // The new remote Id must be known before any person is saved, because
                            // each person's CustomerId and each relation's CompanyId take it.
                            SO_ContId = arr_cmplist[0].Id;

                            // Total_Cpers_Count gates the person fetch, which is keyed by CONTID
                            // converted to an integer. A count of zero or less skips persons,
                            // leaving arr_relation as the empty array set at the row's start.
                            if (System.Convert.ToInt32(dr["Total_Cpers_Count"]) > 0)
                            {
                                dtb_cnt_per = new SO_DataObject().Fetch_Webshop_Contac_Person_Listing(System.Convert.ToInt32(dr["CONTID"].ToString().Trim()));

                                arr_contactperson = new SO.Class.ContactPerson[dtb_cnt_per.Rows.Count];
                                // Both arrays are sized to the person rows. arr_relation is filled
                                // from index 0 by _count_sub, one slot per person created in this
                                // pass, so a person already found remotely adds no entry.
                                arr_relation = new Relation[dtb_cnt_per.Rows.Count];

                                if (dtb_cnt_per.Rows.Count != 0)
                                {
                                    // One person proxy and one search-parameter object serve all
                                    // persons of this company, and each iteration changes only the
                                    // search Id. The person proxy gets the same cookie container
                                    // as the company proxy.
                                    person_service_obj = new SO.Service_Ref_PersonService.PersonService();
                                    person_service_obj.Url = "https://webservices.24sevenoffice.com/CRM/Contact/PersonService.asmx";
                                    person_service_obj.CookieContainer = _CookieContainer;
                                    person_search_param = new SO.Service_Ref_PersonService.PersonSearchParameters();
                                    _count_sub = 0;

                                    foreach (System.Data.DataRow dr_sub in dtb_cnt_per.Rows)
                                    {
                                        // The local CPERSID is used as the remote person Id in the
                                        // search, and a one-second pause precedes each lookup.
                                        person_search_param.Id = System.Convert.ToInt32(dr_sub["CPERSID"]);
                                        System.Threading.Thread.Sleep(1000);
                                        var allPersonItems = person_service_obj.GetPersonsDetailed(person_search_param);
                                        
                                        // Only persons with no remote match are created. A matched
                                        // person is neither changed nor given a relation in this
                                        // pass.
                                        if (allPersonItems.Length == 0)
                                        {
                                            person_item_obj = new SO.Service_Ref_PersonService.PersonItem();
                                            person_item_obj.FirstName = dr_sub["FIRSTNAME"].ToString();
                                            person_item_obj.LastName = dr_sub["LASTNAME"].ToString();
                                            SO.Service_Ref_PersonService.FaxNumber cpfax = new SO.Service_Ref_PersonService.FaxNumber();
                                            cpfax.Value = dr_sub["FAX"].ToString();
                                            person_item_obj.FaxNumber = cpfax;
                                            person_item_obj.Url = dr_sub["WWW"].ToString();
                                            person_item_obj.CustomerId = SO_ContId;
                                            // E-mail and phone go to the person service as
                                            // one-element arrays of its own EmailAddress and
                                            // PhoneNumber types, which are distinct from the
                                            // company-service types used for the relation below.
                                            // The phone value comes from CELLUAR.
                                            arr_pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress[1];

                                            pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress();
                                            pers_emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            arr_pers_emladr_obj[0] = pers_emladr_obj;
                                            person_item_obj.EmailAddresses = arr_pers_emladr_obj;

                                            arr_pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber[1];
                                            pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber();
                                            pers_phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            arr_pers_phnumber_obj[0] = pers_phnumber_obj;
                                            person_item_obj.PhoneNumbers = arr_pers_phnumber_obj;
                                            // SavePerson returns the remote person Id, which feeds
                                            // both the local update and the relation's ContactId.
                                            cnt_person_id = person_service_obj.SavePerson(person_item_obj);
                                            // Sends the local CPERSID and the new remote Id to the
                                            // data layer right after each person save, so if a
                                            // later person throws, the earlier ones are already
                                            // recorded.
                                            new SO_DataObject().Update_Contac_Person_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr_sub["CPERSID"].ToString()), cnt_person_id);
                                            // The relation links the new person to the company. It
                                            // carries the person's own e-mail and mobile (dr_sub).
                                            relation_obj = new Relation();
                                            // CompanyId and ContactId join the remote company and
                                            // the person just saved.
                                            relation_obj.CompanyId = SO_ContId;
                                            relation_obj.ContactId = cnt_person_id;
                                            relation_obj.FirstName = dr_sub["FIRSTNAME"].ToString();
                                            relation_obj.LastName = dr_sub["LASTNAME"].ToString();

                                            emladrs_obj = new EmailAddresses();
                                            emladr_obj = new EmailAddress();

                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Home = emladr_obj;

                                            emladr_obj = new EmailAddress();
                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Primary = emladr_obj;

                                            relation_obj.EmailAddresses = emladrs_obj;

                                            phnumbers_obj = new PhoneNumbers();
                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Home = phnumber_obj;

                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Primary = phnumber_obj;

                                            relation_obj.PhoneNumbers = phnumbers_obj;
                                            // _count_sub advances only here, so it counts the
                                            // relations built and never exceeds the array length,
                                            // which equals the person row count.
                                            arr_relation[_count_sub] = relation_obj; _count_sub++;

                                        }
                                    }
                                }
                            }

                            // Convert.ToInt32 throws on an empty string, so an empty CONTID is set
                            // to "0" in the fetched row before the write-back. For example, "12"
                            // stays 12 and "" becomes 0.
                            if (dr["CONTID"].ToString() == "")
                            {
                                dr["CONTID"] = "0";
                            }

                            // Sends the local CONTID and the remote Id returned by the company
                            // save to the data layer, after the persons are done.
                            new SO_DataObject().Update_Contac_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr["CONTID"].ToString()), SO_ContId);

                            // arr_relation is a field, emptied at the start of each row, so a row
                            // with no persons sends none.
                            if (arr_relation != null && arr_relation.Length != 0)
                            {
                                // All relations of one company go out in a single SaveRelations
                                // call after a one-second pause. The reply overwrites
                                // arr_relation.
                                System.Threading.Thread.Sleep(1000);
                                arr_relation = cmp_service_obj.SaveRelations(arr_relation);
                            }

                        }
                        else
                        {
                            // Here the matched company's Id comes from the lookup, so persons in
                            // this branch are tied to it before the save runs.
                            SO_ContId = arr_cmplist[0].Id;

                            // The remote object itself is edited and saved.
                            cmp_obj = arr_cmplist[0];

                            // In this branch only the type, e-mail addresses and phone numbers are
                            // replaced from the row. Name, organization number, addresses and URL
                            // are not taken from the row, and the object holds only the four
                            // fields the lookup requested plus these.
                            if (System.Convert.ToBoolean(dr["PRIVATE"]))
                            {
                                cmp_obj.Type = CompanyType.Consumer;
                                emladrs_obj = new EmailAddresses();
                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Home = emladr_obj;

                                emladr_obj = new EmailAddress();
                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Primary = emladr_obj;

                                cmp_obj.EmailAddresses = emladrs_obj;

                                phnumbers_obj = new PhoneNumbers();
                                phnumber_obj = new PhoneNumber();

                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Home = phnumber_obj;

                                phnumber_obj = new PhoneNumber();
                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Primary = phnumber_obj;
                                cmp_obj.PhoneNumbers = phnumbers_obj;
                            }
                            else
                            {
                                // An existing business company gets the e-mail as Primary and
                                // Work, while a newly created one gets Primary and Invoice. Phones
                                // use Mobile and Work in both cases.
                                cmp_obj.Type = CompanyType.Business;
                                emladrs_obj = new EmailAddresses();
                                emladr_obj = new EmailAddress();
                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Primary = emladr_obj;

                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Work = emladr_obj;

                                cmp_obj.EmailAddresses = emladrs_obj;

                                phnumbers_obj = new PhoneNumbers();
                                phnumber_obj = new PhoneNumber();

                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Mobile = phnumber_obj;

                                phnumber_obj = new PhoneNumber();
                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Work = phnumber_obj;

                                cmp_obj.PhoneNumbers = phnumbers_obj;
                            }

                            arr_cmplist_To_Sync = new SO.Service_Ref_CompanyService.Company[1];
                            arr_cmplist_To_Sync[0] = cmp_obj;

                            // This save runs with no pause, and with the infinite timeout already
                            // set on this proxy during the lookup.
                            arr_cmplist = cmp_service_obj.SaveCompanies(arr_cmplist_To_Sync);

                            // Persons are handled as in the create branch, but without the
                            // per-person pause: a lookup by CPERSID, then creation and a relation
                            // only for persons with no match.
                            if (System.Convert.ToInt32(dr["Total_Cpers_Count"]) > 0)
                            {
                                dtb_cnt_per = new SO_DataObject().Fetch_Webshop_Contac_Person_Listing(System.Convert.ToInt32(dr["CONTID"].ToString().Trim()));

                                arr_contactperson = new SO.Class.ContactPerson[dtb_cnt_per.Rows.Count];
                                arr_relation = new Relation[dtb_cnt_per.Rows.Count];

                                if (dtb_cnt_per.Rows.Count != 0)
                                {
                                    person_service_obj = new SO.Service_Ref_PersonService.PersonService();
                                    person_service_obj.Url = "https://webservices.24sevenoffice.com/CRM/Contact/PersonService.asmx";
                                    person_service_obj.CookieContainer = _CookieContainer;
                                    person_search_param = new SO.Service_Ref_PersonService.PersonSearchParameters();
                                    _count_sub = 0;

                                    foreach (System.Data.DataRow dr_sub in dtb_cnt_per.Rows)
                                    {
                                        person_service_obj.GetPersonsDetailed(person_search_param);
                                        person_search_param.Id = System.Convert.ToInt32(dr_sub["CPERSID"]);
                                        var allPersonItems = person_service_obj.GetPersonsDetailed(person_search_param);
                                        if (allPersonItems.Length == 0)
                                        {
                                            person_item_obj = new SO.Service_Ref_PersonService.PersonItem();
                                            person_item_obj.FirstName = dr_sub["FIRSTNAME"].ToString();
                                            person_item_obj.LastName = dr_sub["LASTNAME"].ToString();
                                            SO.Service_Ref_PersonService.FaxNumber cpfax = new SO.Service_Ref_PersonService.FaxNumber();
                                            cpfax.Value = dr_sub["FAX"].ToString();
                                            person_item_obj.FaxNumber = cpfax;
                                            person_item_obj.Url = dr_sub["WWW"].ToString();
                                            person_item_obj.CustomerId = SO_ContId;
                                            arr_pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress[1];

                                            pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress();
                                            pers_emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            arr_pers_emladr_obj[0] = pers_emladr_obj;
                                            person_item_obj.EmailAddresses = arr_pers_emladr_obj;

                                            arr_pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber[1];
                                            pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber();
                                            pers_phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            arr_pers_phnumber_obj[0] = pers_phnumber_obj;
                                            person_item_obj.PhoneNumbers = arr_pers_phnumber_obj;

                                            cnt_person_id = person_service_obj.SavePerson(person_item_obj);
                                            new SO_DataObject().Update_Contac_Person_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr_sub["CPERSID"].ToString()), cnt_person_id);
                                            relation_obj = new Relation();
                                            relation_obj.CompanyId = SO_ContId;
                                            relation_obj.ContactId = cnt_person_id;
                                            relation_obj.FirstName = dr_sub["FIRSTNAME"].ToString();
                                            relation_obj.LastName = dr_sub["LASTNAME"].ToString();

                                            emladrs_obj = new EmailAddresses();
                                            emladr_obj = new EmailAddress();

                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Home = emladr_obj;

                                            emladr_obj = new EmailAddress();
                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Primary = emladr_obj;

                                            relation_obj.EmailAddresses = emladrs_obj;

                                            phnumbers_obj = new PhoneNumbers();
                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Home = phnumber_obj;

                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Primary = phnumber_obj;

                                            relation_obj.PhoneNumbers = phnumbers_obj;
                                            arr_relation[_count_sub] = relation_obj; _count_sub++;
                                        }
                                    }
                                }
                            }
                            // Sends the local CONTID together with the Id taken from the save
                            // result, not from SO_ContId.
                            new SO_DataObject().Update_Contac_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr["CONTID"].ToString()), arr_cmplist[0].Id);

                            // The new persons' relations are sent as in the create branch.
                            if (arr_relation != null && arr_relation.Length != 0)
                            {
                                arr_relation = cmp_service_obj.SaveRelations(arr_relation);
                            }
                        }
                    }
                }
            }

            // The second pass starts whether or not the first pass found rows, authenticated or
            // saved anything.
            errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
            errhndlr_obj.MakeEntry("Sjekke kontakt for å bli oppdatert\n");

            // Rows come from the to-be-updated listing, and each also carries ACT_ID, which is
            // used after a successful update.
            dtb_cnt = new SO_DataObject().Fetch_Webshop_Contac_Listing_To_Be_Updated();

            if (dtb_cnt == null || dtb_cnt.Rows.Count == 0)
            {
                errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Ingen kontakt funnet å synkronisere\n");
            }
            else
            {
                errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
                errhndlr_obj.MakeEntry("Totalt antall kontakter funnet: " + dtb_cnt.Rows.Count.ToString() + "\n");
                // In this pass the row count is logged before Authenticate, and Authenticate runs
                // a second time. If it returns false again, the pass ends without a log entry.
                bl = Authenticate();

                if (bl)
                {
                    arr_cmplist_To_Sync = new SO.Service_Ref_CompanyService.Company[dtb_cnt.Rows.Count];

                    _count = 0;
                    foreach (System.Data.DataRow dr in dtb_cnt.Rows)
                    {
                        errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
                        errhndlr_obj.MakeEntry("Synkroniserer kontakt Id: " + dr["CONTID"] + "   kontakt navn:" + dr["NAME"].ToString().Trim() + "\n");
                        // Clearing arr_relation here keeps the previous row's relations from being
                        // saved again for this company.
                        arr_relation = new Relation[0];

                        // A fresh company proxy per row. No Timeout is set in this pass, so the
                        // proxy's default timeout applies to its lookups and saves.
                        cmp_service_obj = new SO.Service_Ref_CompanyService.CompanyService();
                        cmp_service_obj.Url = "https://api.24sevenoffice.com/CRM/Company/V001/CompanyService.asmx";
                        cmp_service_obj.CookieContainer = _CookieContainer;

                        cmp_search_param = new CompanySearchParameters();

                        cmp_search_param.ExternalId = dr["CUSTID"].ToString();
                        var req_cmp_fields = new string[] { "Id", "Name", "ExternalId", "NickName" };
                        // In this pass, half-second pauses precede both the ExternalId lookup and
                        // the CompanyId fallback.
                        System.Threading.Thread.Sleep(500);
                        arr_cmplist = cmp_service_obj.GetCompanies(cmp_search_param, req_cmp_fields);

                        if (arr_cmplist.Length == 0)
                        {
                            System.Threading.Thread.Sleep(500);
                            cmp_search_param = new CompanySearchParameters();
                            cmp_search_param.CompanyId = System.Convert.ToInt32(dr["CUSTID"].ToString());
                            arr_cmplist = cmp_service_obj.GetCompanies(cmp_search_param, req_cmp_fields);
                        }

                        // ACT_ID is read for every row but used only when a remote company was
                        // found.
                        _actid = dr["ACT_ID"].ToString().Trim();

                        // Only companies found remotely are updated. A row with no match gets no
                        // remote write, no local id write-back and no activity update, and the
                        // loop moves on.
                        if (arr_cmplist.Length != 0)
                        {
                            // A new Company object carrying only the matched Id is filled from the
                            // row and saved. Name, organization number, nickname, addresses, URL,
                            // type, e-mail and phone are all sent from local data, but ExternalId
                            // is not set on it.
                            cmp_obj = new SO.Service_Ref_CompanyService.Company();
                            cmp_obj.Id = arr_cmplist[0].Id;
                            cmp_obj.OrganizationNumber = dr["ENTERNO"].ToString().Trim();
                            // Applies the same cut as on creation: a name over 200 trimmed
                            // characters becomes its first 199.
                            cmp_obj.Name = (dr["NAME"].ToString().Trim().Length > 200) ? dr["NAME"].ToString().Trim().Substring(0, 199) : dr["NAME"].ToString().Trim();
                            cmp_obj.NickName = dr["CONTID"].ToString().Trim();

                            cmp_addresses = new Addresses();

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["POSTAL_ZIPCODE"].ToString();
                            cmp_address.Street = dr["POSTAL_STREET"].ToString();
                            cmp_address.PostalArea = dr["POSTAL_REGION"].ToString();
                            cmp_address.City = dr["POSTAL_CITY"].ToString();
                            cmp_addresses.Post = cmp_address;

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["POSTAL_ZIPCODE"].ToString();
                            cmp_address.Street = dr["POSTAL_STREET"].ToString();
                            cmp_address.PostalArea = dr["POSTAL_REGION"].ToString();
                            cmp_address.City = dr["POSTAL_CITY"].ToString();
                            cmp_addresses.Visit = cmp_address;

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["DLV_ZIPCODE"].ToString();
                            cmp_address.Street = dr["DLV_STREET"].ToString();
                            cmp_address.PostalArea = dr["DLV_REGION"].ToString();
                            cmp_address.City = dr["DLV_CITY"].ToString();
                            cmp_addresses.Delivery = cmp_address;

                            cmp_address = new Address();
                            cmp_address.PostalCode = dr["DLV_ZIPCODE"].ToString();
                            cmp_address.Street = dr["DLV_STREET"].ToString();
                            cmp_address.PostalArea = dr["DLV_REGION"].ToString();
                            cmp_address.City = dr["DLV_CITY"].ToString();
                            cmp_addresses.Invoice = cmp_address;

                            cmp_obj.Addresses = cmp_addresses;
                            cmp_obj.Url = dr["WWW"].ToString().Trim();

                            if (System.Convert.ToBoolean(dr["PRIVATE"]))
                            {
                                cmp_obj.Type = CompanyType.Consumer;
                                emladrs_obj = new EmailAddresses();
                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Home = emladr_obj;

                                emladr_obj = new EmailAddress();
                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Primary = emladr_obj;

                                cmp_obj.EmailAddresses = emladrs_obj;

                                phnumbers_obj = new PhoneNumbers();
                                phnumber_obj = new PhoneNumber();

                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Home = phnumber_obj;

                                phnumber_obj = new PhoneNumber();
                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Primary = phnumber_obj;
                                cmp_obj.PhoneNumbers = phnumbers_obj;
                            }
                            else
                            {
                                cmp_obj.Type = CompanyType.Business;
                                emladrs_obj = new EmailAddresses();
                                emladr_obj = new EmailAddress();

                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Primary = emladr_obj;

                                emladr_obj = new EmailAddress();
                                emladr_obj.Value = dr["EMAIL"].ToString();
                                emladrs_obj.Work = emladr_obj;

                                cmp_obj.EmailAddresses = emladrs_obj;

                                phnumbers_obj = new PhoneNumbers();
                                phnumber_obj = new PhoneNumber();

                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Mobile = phnumber_obj;

                                phnumber_obj = new PhoneNumber();
                                phnumber_obj.Value = dr["PHONE1"].ToString();
                                phnumbers_obj.Work = phnumber_obj;
                                cmp_obj.PhoneNumbers = phnumbers_obj;
                            }

                            arr_cmplist_To_Sync = new SO.Service_Ref_CompanyService.Company[1];
                            arr_cmplist_To_Sync[0] = cmp_obj;

                            // The first element of the save result supplies the Id used for
                            // persons, relations and the local write-back.
                            arr_cmplist = cmp_service_obj.SaveCompanies(arr_cmplist_To_Sync);

                            SO_ContId = arr_cmplist[0].Id;

                            if (System.Convert.ToInt32(dr["Total_Cpers_Count"]) > 0)
                            {
                                dtb_cnt_per = new SO_DataObject().Fetch_Webshop_Contac_Person_Listing(System.Convert.ToInt32(dr["CONTID"].ToString().Trim()));

                                arr_contactperson = new SO.Class.ContactPerson[dtb_cnt_per.Rows.Count];
                                // Unlike the first pass, both branches below add a relation, so
                                // every person row fills one slot and the relation array ends up
                                // full.
                                arr_relation = new Relation[dtb_cnt_per.Rows.Count];

                                if (dtb_cnt_per.Rows.Count != 0)
                                {
                                    person_service_obj = new SO.Service_Ref_PersonService.PersonService();
                                    person_service_obj.Url = "https://webservices.24sevenoffice.com/CRM/Contact/PersonService.asmx";
                                    person_service_obj.CookieContainer = _CookieContainer;
                                    person_search_param = new SO.Service_Ref_PersonService.PersonSearchParameters();
                                    _count_sub = 0;

                                    foreach (System.Data.DataRow dr_sub in dtb_cnt_per.Rows)
                                    {
                                        // This pass looks persons up with GetPersons instead of
                                        // GetPersonsDetailed, with no pause before the call. Only
                                        // the result's length and first Id are used.
                                        person_search_param.Id = System.Convert.ToInt32(dr_sub["CPERSID"]);
                                        SO.Service_Ref_PersonService.PersonItem[] allPersonItems = person_service_obj.GetPersons(person_search_param);

                                        if (allPersonItems.Length == 0)
                                        {
                                            person_item_obj = new SO.Service_Ref_PersonService.PersonItem();
                                            // Person fields sent to the person service are trimmed
                                            // in this pass, but the relation names, e-mail and
                                            // phone below use the untrimmed row values.
                                            person_item_obj.FirstName = dr_sub["FIRSTNAME"].ToString().Trim();
                                            person_item_obj.LastName = dr_sub["LASTNAME"].ToString().Trim();
                                            SO.Service_Ref_PersonService.FaxNumber cpfax = new SO.Service_Ref_PersonService.FaxNumber();
                                            cpfax.Value = dr_sub["FAX"].ToString();
                                            person_item_obj.FaxNumber = cpfax;
                                            person_item_obj.Url = dr_sub["WWW"].ToString().Trim();
                                            person_item_obj.CustomerId = SO_ContId;
                                            arr_pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress[1];

                                            pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress();
                                            pers_emladr_obj.Value = dr_sub["EMAIL"].ToString().Trim();
                                            arr_pers_emladr_obj[0] = pers_emladr_obj;
                                            person_item_obj.EmailAddresses = arr_pers_emladr_obj;

                                            arr_pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber[1];
                                            pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber();
                                            pers_phnumber_obj.Value = dr_sub["CELLUAR"].ToString().Trim();
                                            arr_pers_phnumber_obj[0] = pers_phnumber_obj;
                                            person_item_obj.PhoneNumbers = arr_pers_phnumber_obj;

                                            cnt_person_id = person_service_obj.SavePerson(person_item_obj);
                                            new SO_DataObject().Update_Contac_Person_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr_sub["CPERSID"].ToString()), cnt_person_id);
                                            relation_obj = new Relation();
                                            relation_obj.CompanyId = SO_ContId;
                                            relation_obj.ContactId = cnt_person_id;
                                            relation_obj.FirstName = dr_sub["FIRSTNAME"].ToString();
                                            relation_obj.LastName = dr_sub["LASTNAME"].ToString();

                                            emladrs_obj = new EmailAddresses();
                                            emladr_obj = new EmailAddress();
                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Home = emladr_obj;

                                            emladr_obj = new EmailAddress();
                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();

                                            emladrs_obj.Primary = emladr_obj;
                                            relation_obj.EmailAddresses = emladrs_obj;

                                            phnumbers_obj = new PhoneNumbers();
                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Home = phnumber_obj;

                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Primary = phnumber_obj;

                                            relation_obj.PhoneNumbers = phnumbers_obj;
                                            arr_relation[_count_sub] = relation_obj; _count_sub++;
                                        }
                                        else
                                        {
                                            // A matched person is rewritten through a new
                                            // PersonItem carrying the found Id. Only names, fax,
                                            // URL, customer Id, e-mail and mobile are filled, all
                                            // from the row, and the person is linked to SO_ContId
                                            // again.
                                            person_item_obj = new SO.Service_Ref_PersonService.PersonItem();
                                            person_item_obj.Id = allPersonItems[0].Id;
                                            person_item_obj.FirstName = dr_sub["FIRSTNAME"].ToString().Trim();
                                            person_item_obj.LastName = dr_sub["LASTNAME"].ToString().Trim();
                                            SO.Service_Ref_PersonService.FaxNumber cpfax = new SO.Service_Ref_PersonService.FaxNumber();
                                            cpfax.Value = dr_sub["FAX"].ToString().Trim();

                                            person_item_obj.FaxNumber = cpfax;
                                            person_item_obj.Url = dr_sub["WWW"].ToString().Trim();
                                            person_item_obj.CustomerId = SO_ContId;

                                            arr_pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress[1];
                                            pers_emladr_obj = new SO.Service_Ref_PersonService.EmailAddress();

                                            pers_emladr_obj.Value = dr_sub["EMAIL"].ToString().Trim();
                                            arr_pers_emladr_obj[0] = pers_emladr_obj;
                                            person_item_obj.EmailAddresses = arr_pers_emladr_obj;

                                            arr_pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber[1];
                                            pers_phnumber_obj = new SO.Service_Ref_PersonService.PhoneNumber();
                                            pers_phnumber_obj.Value = dr_sub["CELLUAR"].ToString().Trim();
                                            arr_pers_phnumber_obj[0] = pers_phnumber_obj;
                                            person_item_obj.PhoneNumbers = arr_pers_phnumber_obj;

                                            // SavePerson returns the Id that the relation uses, so
                                            // an updated person gets a rebuilt relation just as a
                                            // new one does.
                                            cnt_person_id = person_service_obj.SavePerson(person_item_obj);
                                            new SO_DataObject().Update_Contac_Person_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr_sub["CPERSID"].ToString()), cnt_person_id);
                                            relation_obj = new Relation();
                                            relation_obj.CompanyId = SO_ContId;
                                            relation_obj.ContactId = cnt_person_id;
                                            relation_obj.FirstName = dr_sub["FIRSTNAME"].ToString();

                                            relation_obj.LastName = dr_sub["LASTNAME"].ToString();

                                            emladrs_obj = new EmailAddresses();
                                            emladr_obj = new EmailAddress();
                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Home = emladr_obj;

                                            emladr_obj = new EmailAddress();

                                            emladr_obj.Value = dr_sub["EMAIL"].ToString();
                                            emladrs_obj.Primary = emladr_obj;

                                            relation_obj.EmailAddresses = emladrs_obj;

                                            phnumbers_obj = new PhoneNumbers();
                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Home = phnumber_obj;

                                            phnumber_obj = new PhoneNumber();
                                            phnumber_obj.Value = dr_sub["CELLUAR"].ToString();
                                            phnumbers_obj.Primary = phnumber_obj;

                                            relation_obj.PhoneNumbers = phnumbers_obj;
                                            arr_relation[_count_sub] = relation_obj; _count_sub++;
                                        }
                                    }
                                }
                            }

                            // The same empty-CONTID guard as in the first pass keeps
                            // Convert.ToInt32 from throwing on the write-back.
                            if (dr["CONTID"].ToString() == "")
                            {
                                dr["CONTID"] = "0";
                            }

                            new SO_DataObject().Update_Contac_Pk_Id_Conditional_On_SO_Id(System.Convert.ToInt32(dr["CONTID"].ToString()), arr_cmplist[0].Id);
                            // The ACT_ID value reaches the data layer only after the company Id
                            // write-back and before the relations are saved.
                            new SO_DataObject().Update_Site_Activities_Details(_actid);

                            if (arr_relation != null && arr_relation.Length != 0)
                            {
                                // The relations for all persons of the row go out in one call,
                                // with no pause in this pass.
                                arr_relation = cmp_service_obj.SaveRelations(arr_relation);
                            }
                        }
                    }
                }
            }

            // The closing entry and the true result follow both passes whatever they did,
            // including when Authenticate failed or no rows were found.
            errhndlr_obj = new Selronix.SevenOffice.SO_ErrorHandler();
            errhndlr_obj.MakeEntry("Synkronisering av kontakt avsluttet med hell\n");
            return true;
        }
    }
}
