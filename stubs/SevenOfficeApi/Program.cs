// Stand-in for the SO (online accounting system) SOAP web services that the SO.Service_Ref_* proxies call:
// Authenticate, CompanyService, PersonService, ProductService, InvoiceService, AccountService, TransactionService.
// SOAP 1.1 document/literal over HTTP on 127.0.0.1, on the real paths; records are kept in a data folder.
// Usage: SevenOfficeApi <port> <dataFolder> <applicationId> <username> <password> [identityId]
//   Login accepts only these credentials (IdentityId: any GUID unless identityId is given), answers with a new
//   session id and "Set-Cookie: ASP.NET_SessionId=<id>; path=/"; every other call needs that cookie or gets a fault.
//
// Data folder: one file per entity kind, <Kind>.xml, loaded at start and rewritten after each change:
//   <Records><Kind>...the record's members as the wire elements, without namespace...</Kind>...</Records>
// Kinds: Company, Relation, PersonItem, Product, Category, Discount, InvoiceOrder, Voucher, Transaction, Link,
// Session. Files may be written by hand as input; in particular Discount.xml, the discount matrix that
// GetDiscountMatrixCategory returns (no call saves it), e.g.
//   <Records>
//     <Discount><CategoryId>3000001</CategoryId><CustomerId>1000001</CustomerId><Value>12.5</Value></Discount>
//   </Records>
// Ids are handed out above a distinct base per kind (companies 1000001.., persons 2000001.., categories 3000001..,
// products 4000001.., orders 5000001.., invoice numbers 6000001.., links 7000001..); voucher (transaction)
// numbers run from 1 per year. Transactions are the customer-ledger lines: SaveInvoices books an InvoiceCustomer
// line when it gives an order its invoice number, SaveBundleList a Payment line for each entry that carries an
// InvoiceReferenceNo (the voucher itself is kept whole in Voucher.xml).
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

if (args.Length < 5) { Console.Error.WriteLine("usage: SevenOfficeApi <port> <dataFolder> <applicationId> <username> <password> [identityId]"); return 2; }
var api = new Api(args[1], Guid.Parse(args[2]), args[3], args[4], args.Length > 5 ? Guid.Parse(args[5]) : null);
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{int.Parse(args[0])}/");
listener.Start();
Console.WriteLine($"SevenOfficeApi stand-in listening on 127.0.0.1:{args[0]}, data in {Path.GetFullPath(args[1])}");
while (true)
{
    var ctx = listener.GetContext();
    try { api.Handle(ctx); } catch (Exception e) { Console.WriteLine("reply failed: " + e.Message); } // e.g. the client went away
}

class Fault(string code, string message) : Exception(message) { public string Code => code; }

class Api
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    static readonly Dictionary<string, string[]> Services = new(StringComparer.OrdinalIgnoreCase)
    {
        ["/authenticate/v001/authenticate.asmx"] = ["Login", "HasSession"],
        ["/CRM/Company/V001/CompanyService.asmx"] = ["GetCompanies", "SaveCompanies", "SaveRelations"],
        ["/CRM/Contact/PersonService.asmx"] = ["GetPersons", "GetPersonsDetailed", "SavePerson"],
        ["/Logistics/Product/V001/ProductService.asmx"] = ["GetProducts", "SaveProducts", "GetCategories", "SaveCategories", "GetDiscountMatrixCategory"],
        ["/Economy/InvoiceOrder/V001/InvoiceService.asmx"] = ["GetInvoices", "SaveInvoices"],
        ["/Economy/Account/V004/Accountservice.asmx"] = ["SaveBundleList", "GetEntryId", "CreateLink", "AddLinkEntries"],
        ["/Economy/Accounting/V001/TransactionService.asmx"] = ["GetTransactions"],
    };
    static readonly string[] Kinds = ["Company", "Relation", "PersonItem", "Product", "Category", "Discount", "InvoiceOrder", "Voucher", "Transaction", "Link", "Session"];
    // Item element names of arrays: an array member is replaced whole on save; other complex members are merged.
    static readonly HashSet<string> ArrayItems = ["Relation", "EmailAddress", "PhoneNumber", "InvoiceRow", "UserDefinedDimension", "string", "int", "guid"];

    readonly string dir, user, password;
    readonly Guid appId;
    readonly Guid? identityId;
    readonly Dictionary<string, List<XElement>> store = new();

    public Api(string dir, Guid appId, string user, string password, Guid? identityId)
    {
        (this.dir, this.appId, this.user, this.password, this.identityId) = (dir, appId, user, password, identityId);
        Directory.CreateDirectory(dir);
        foreach (var k in Kinds)
        {
            var f = Path.Combine(dir, k + ".xml");
            store[k] = File.Exists(f) ? XDocument.Load(f).Root!.Elements().Select(Strip).ToList() : [];
        }
    }

    void Save(params string[] kinds)
    {
        foreach (var k in kinds)
        {
            var f = Path.Combine(dir, k + ".xml");
            new XDocument(new XElement("Records", new XAttribute(XNamespace.Xmlns + "xsi", Xsi), store[k])).Save(f + ".tmp");
            File.Move(f + ".tmp", f, true);
        }
    }

    public void Handle(HttpListenerContext ctx)
    {
        string op = "?";
        try
        {
            if (ctx.Request.HttpMethod != "POST" || !Services.TryGetValue(ctx.Request.Url!.AbsolutePath, out var ops))
            { ctx.Response.StatusCode = 404; ctx.Response.Close(); return; }
            var call = XDocument.Load(ctx.Request.InputStream).Root!.Element(Soap + "Body")!.Elements().First();
            op = call.Name.LocalName;
            if (!ops.Contains(op)) throw new Fault("soap:Client", "Unknown operation " + op);
            var p = Strip(call);
            bool session = SessionCookies(ctx.Request).Any(id => store["Session"].Any(s => V(s, "Id") == id));
            if (op != "Login" && op != "HasSession" && !session) throw new Fault("soap:Client", "Not authenticated");
            object result = op switch
            {
                "Login" => Login(p.Element("credential")),
                "HasSession" => session,
                "GetCompanies" => GetCompanies(p.Element("searchParams"), Names(p, "returnProperties")),
                "SaveCompanies" => SaveAll("Company", "Id", 1000000, p.Element("companies"), null),
                "SaveRelations" => SaveRelations(p.Element("relations")),
                "GetPersons" or "GetPersonsDetailed" => GetPersons(p.Element("personSearch")),
                "SavePerson" => SavePerson(p.Element("personItem")!),
                "GetProducts" => Project(store["Product"].Where(r => Match(r, "No", V(p.Element("searchParams"), "No"))), Names(p, "returnProperties")),
                "SaveProducts" => SaveAll("Product", "Id", 4000000, p.Element("products"), null),
                "GetCategories" => Project(store["Category"], Names(p, "returnProperties")),
                "SaveCategories" => SaveAll("Category", "Id", 3000000, p.Element("categories"), c => { if (c.Element("ParentId") == null) c.Add(new XElement("ParentId", 0)); }),
                "GetDiscountMatrixCategory" => store["Discount"].ToArray(),
                "GetInvoices" => GetInvoices(p.Element("searchParams"), Names(p, "invoiceReturnProperties"), Names(p, "rowReturnProperties")),
                "SaveInvoices" => SaveAll("InvoiceOrder", "OrderId", 5000000, p.Element("invoices"), Invoiced),
                "SaveBundleList" => SaveBundleList(p.Element("BundleList")),
                "GetEntryId" => GetEntryId(p.Element("argEntryId")),
                "CreateLink" => CreateLink(),
                "AddLinkEntries" => AddLinkEntries(p.Element("linkEntryItem")),
                _ => GetTransactions(p.Element("searchParams")),
            };
            if (op == "Login" && (string)result != "") ctx.Response.AppendHeader("Set-Cookie", $"ASP.NET_SessionId={result}; path=/");
            XNamespace ns = call.Name.Namespace;
            Reply(ctx, 200, new XElement(ns + (op + "Response"), Qualify(new XElement(op + "Result", Content(result)), ns)));
            Console.WriteLine($"{op}: ok");
        }
        catch (Exception e) // the body was not processed, so the fault has a detail element (SOAP 1.1, 4.4)
        {
            Console.WriteLine($"{op}: fault: {e.Message}");
            Reply(ctx, 500, new XElement(Soap + "Fault", new XElement("faultcode", (e as Fault)?.Code ?? "soap:Server"), new XElement("faultstring", e.Message), new XElement("detail")));
        }
    }

    static IEnumerable<string> SessionCookies(HttpListenerRequest r) =>
        (r.Headers.GetValues("Cookie") ?? []).SelectMany(h => h.Split(';', ',')).Select(c => c.Trim().Split('=', 2))
            .Where(c => c.Length == 2 && c[0] == "ASP.NET_SessionId").Select(c => c[1]);

    static object Content(object result) => result switch
    {
        XElement[] items => items,
        XElement complex => complex.Nodes(),
        bool b => b ? "true" : "false",
        _ => Convert.ToString(result, CultureInfo.InvariantCulture)!,
    };

    static void Reply(HttpListenerContext ctx, int status, XElement body)
    {
        var env = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
            new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"), new XElement(Soap + "Body", body));
        var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + env.ToString(SaveOptions.DisableFormatting));
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    // ---- XML helpers: records are kept without namespace; xsi:nil is kept.
    static XElement Strip(XElement e) => new(e.Name.LocalName, e.Attributes().Where(a => a.Name == Xsi + "nil"),
        e.Nodes().Select(n => n is XElement c ? Strip(c) : n is XText t ? new XText(t.Value) : (XNode?)null));
    static XElement Qualify(XElement e, XNamespace ns) => new(ns + e.Name.LocalName, e.Attributes(),
        e.Nodes().Select(n => n is XElement c ? Qualify(c, ns) : n));
    static bool Nil(XElement e) => (string?)e.Attribute(Xsi + "nil") == "true";
    static string? V(XElement? e, string name) => e?.Element(name) is { } c && !Nil(c) ? c.Value : null;
    static IEnumerable<XElement> Items(XElement? wrapper) => wrapper?.Elements().Where(x => !Nil(x)) ?? [];
    static string[] Names(XElement p, string name) => Items(p.Element(name)).Select(x => x.Value).ToArray();
    static int Int(string? s) => s == null ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
    static decimal Dec(string? s) => s == null ? 0 : decimal.Parse(s, CultureInfo.InvariantCulture);
    static DateTime Date(string s) => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    static string Now() => XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc);
    static bool Match(XElement r, string name, string? filter) => filter == null || (V(r, name) ?? "") == filter;
    int NextId(string kind, string field, int floor) =>
        Math.Max(floor, store[kind].Select(r => Int(V(r, field))).DefaultIfEmpty(0).Max()) + 1;

    static void Merge(XElement target, XElement src)
    {
        foreach (var c in src.Elements())
        {
            var t = target.Element(c.Name);
            if (t != null && c.HasElements && t.HasElements && !Nil(c) && !c.Elements().Any(i => ArrayItems.Contains(i.Name.LocalName))) Merge(t, c);
            else if (t != null) t.ReplaceWith(new XElement(c));
            else target.Add(new XElement(c));
        }
    }

    // Only the requested members (all when none are named).
    static XElement[] Project(IEnumerable<XElement> records, string[] props) =>
        records.Select(r => props.Length == 0 ? new XElement(r) : new XElement(r.Name, r.Elements().Where(c => props.Contains(c.Name.LocalName)))).ToArray();

    // Create (no id, or id <= 0: a new id) or merge into the stored record (unknown id: null, nothing saved).
    XElement? Upsert(string kind, string idName, int floor, XElement input)
    {
        int id = Int(V(input, idName));
        input.Element(idName)?.Remove();
        var rec = id > 0 ? store[kind].FirstOrDefault(r => Int(V(r, idName)) == id) : null;
        if (id > 0 && rec == null) return null;
        if (rec == null) store[kind].Add(rec = new XElement(kind, new XElement(idName, NextId(kind, idName, floor))));
        Merge(rec, input);
        rec.SetElementValue("DateChanged", Now());
        return rec;
    }

    // Saves each non-nil input; answers one element per input in order: the stored record, or the input without id.
    XElement[] SaveAll(string kind, string idName, int floor, XElement? wrapper, Action<XElement>? after)
    {
        var result = Items(wrapper).Select(input =>
        {
            var rec = Upsert(kind, idName, floor, new XElement(input));
            if (rec == null) { var failed = new XElement(input); failed.Element(idName)?.Remove(); return failed; }
            after?.Invoke(rec);
            return new XElement(rec);
        }).ToArray();
        Save(kind == "InvoiceOrder" ? [kind, "Transaction"] : [kind]);
        return result;
    }

    // ---- Authenticate
    string Login(XElement? c)
    {
        bool ok = V(c, "Username") == user && V(c, "Password") == password && Guid.TryParse(V(c, "ApplicationId"), out var a) && a == appId
            && (identityId == null || Guid.TryParse(V(c, "IdentityId"), out var i) && i == identityId);
        if (!ok) return "";
        var id = Guid.NewGuid().ToString("N");
        store["Session"].Add(new XElement("Session", new XElement("Id", id), new XElement("Created", Now())));
        Save("Session");
        return id;
    }

    // ---- CompanyService
    XElement[] GetCompanies(XElement? sp, string[] props)
    {
        var found = store["Company"].Where(c =>
            (V(sp, "ChangedAfter") is not { } after || V(c, "DateChanged") is { } changed && Date(changed) > Date(after))
            && Match(c, "ExternalId", V(sp, "ExternalId"))
            && (V(sp, "CompanyId") is not { } id || Int(V(c, "Id")) == Int(id)));
        var result = Project(found, props);
        foreach (var c in result)
        {
            if (props.Contains("Name") && c.Element("Name") == null) c.Add(new XElement("Name", ""));
            if (props.Contains("Relations"))
                c.Add(new XElement("Relations", store["Relation"].Where(r => V(r, "CompanyId") == V(c, "Id")).Select(r => new XElement(r))));
            // The code reads all four strings of every address it gets without a null check.
            foreach (var a in c.Element("Addresses")?.Elements() ?? [])
                foreach (var n in new[] { "Street", "State", "PostalCode", "City" })
                    if (a.Element(n) == null) a.Add(new XElement(n, ""));
        }
        return result;
    }

    // Upsert by (CompanyId, ContactId).
    XElement[] SaveRelations(XElement? wrapper)
    {
        var result = Items(wrapper).Select(input => new XElement(UpsertRelation(input))).ToArray();
        Save("Relation");
        return result;
    }

    XElement UpsertRelation(XElement input)
    {
        var rec = store["Relation"].FirstOrDefault(r => V(r, "CompanyId") == V(input, "CompanyId") && V(r, "ContactId") == V(input, "ContactId"));
        if (rec == null) store["Relation"].Add(rec = new XElement("Relation"));
        Merge(rec, input);
        return rec;
    }

    // ---- PersonService (GetPersons and GetPersonsDetailed give the same, full records)
    XElement[] GetPersons(XElement? sp)
    {
        int id = Int(V(sp, "Id"));
        var result = Project(store["PersonItem"].Where(r => id == 0 || Int(V(r, "Id")) == id), []);
        foreach (var r in result)
        {
            if (r.Element("FaxNumber") == null) r.Add(new XElement("FaxNumber"));
            if (r.Element("FaxNumber")!.Element("Value") == null) r.Element("FaxNumber")!.Add(new XElement("Value", ""));
        }
        return result;
    }

    // Returns the person's id; a person saved with a CustomerId is also related to that company.
    int SavePerson(XElement input)
    {
        var rec = Upsert("PersonItem", "Id", 2000000, new XElement(input)) ?? throw new Fault("soap:Client", "Unknown person id " + V(input, "Id"));
        if (Int(V(rec, "CustomerId")) > 0)
            UpsertRelation(new XElement("Relation", new XElement("ContactId", V(rec, "Id")), new XElement("CompanyId", V(rec, "CustomerId")),
                rec.Element("FirstName"), rec.Element("LastName")));
        Save("PersonItem", "Relation");
        return Int(V(rec, "Id"));
    }

    // ---- InvoiceService
    XElement[] GetInvoices(XElement? sp, string[] props, string[] rowProps)
    {
        var lists = new[] { ("OrderIds", "OrderId"), ("InvoiceIds", "InvoiceId"), ("CustomerIds", "CustomerId"), ("OrderStates", "OrderStatus"), ("ExternalStatus", "ExternalStatus") };
        var found = store["InvoiceOrder"].Where(o =>
            lists.All(l => sp?.Element(l.Item1) is not { } w || Items(w).Any(x => x.Value == V(o, l.Item2)))
            && (V(sp, "ChangedAfter") is not { } after || Date(V(o, "DateChanged")!) > Date(after)));
        var result = Project(found, props);
        foreach (var row in result.SelectMany(o => o.Element("InvoiceRows")?.Elements() ?? []).ToList())
            if (rowProps.Length > 0) row.ReplaceWith(new XElement(row.Name, row.Elements().Where(c => rowProps.Contains(c.Name.LocalName))));
        return result;
    }

    // After a save: an order in state Invoiced gets an invoice number (once), and the invoice is booked.
    void Invoiced(XElement order)
    {
        if (order.Element("OrderStatus") == null) order.Add(new XElement("OrderStatus", "Web")); // the type's default, omitted on the wire
        if (V(order, "OrderStatus") != "Invoiced" || V(order, "InvoiceId") != null) return;
        int no = NextId("InvoiceOrder", "InvoiceId", 6000000);
        order.Add(new XElement("InvoiceId", no), new XElement("DateInvoiced", Now()));
        store["Transaction"].Add(new XElement("Transaction", new XElement("Id", Guid.NewGuid()), new XElement("Date", Now()),
            new XElement("SystemType", "InvoiceCustomer"), new XElement("InvoiceNo", no), new XElement("CustomerId", V(order, "CustomerId")),
            new XElement("Amount", V(order, "OrderTotalIncVat") ?? "0")));
    }

    // ---- AccountService
    static XElement Response(string type, string text) => new("SaveResponse", new XElement("Type", type), new XElement("Description", text));

    int NextEntryNo(int year) => store["Voucher"].Where(v => Int(V(v, "YearId")) == year).Select(v => Int(V(v, "TransactionNo"))).DefaultIfEmpty(0).Max() + 1;

    // Saves all vouchers or none: each needs entries that balance (unless AllowDifference) and a transaction number
    // not yet used in its year (0: the next free one). SaveOption and DirectLedger are accepted and not used.
    XElement SaveBundleList(XElement? list)
    {
        bool allowDifference = V(list, "AllowDifference") == "true";
        var vouchers = Items(list?.Element("Bundles")).SelectMany(b => Items(b.Element("Vouchers")).Select(v => (b, v))).ToList();
        if (vouchers.Count == 0) return Response("NotSaved", "Ingen bilag");
        foreach (var (b, v) in vouchers)
        {
            var entries = Items(v.Element("Entries")).ToList();
            int no = Int(V(v, "TransactionNo")), year = Int(V(b, "YearId"));
            if (entries.Count == 0) return Response("NotSaved", $"Bilag {no} har ingen posteringer");
            decimal diff = entries.Sum(e => Dec(V(e, "Amount")));
            if (!allowDifference && diff != 0) return Response("NotSaved", $"Bilag {no} går ikke i balanse (differanse {diff.ToString(CultureInfo.InvariantCulture)})");
            if (no > 0 && store["Voucher"].Any(x => Int(V(x, "YearId")) == year && Int(V(x, "TransactionNo")) == no))
                return Response("DataAlreadySaved", $"Bilagsnummer {no} i {year} er allerede lagret");
        }
        var saved = new List<int>();
        foreach (var (b, v) in vouchers)
        {
            int year = Int(V(b, "YearId")), no = Int(V(v, "TransactionNo"));
            if (no <= 0) no = NextEntryNo(year);
            var entries = Items(v.Element("Entries")).ToList();
            store["Voucher"].Add(new XElement("Voucher", new XElement("YearId", year), new XElement("BundleName", V(b, "Name")),
                new XElement("TransactionNo", no), new XElement("Sort", V(v, "Sort")), new XElement("Entries", entries.Select(e => new XElement(e)))));
            foreach (var e in entries.Where(e => !string.IsNullOrEmpty(V(e, "InvoiceReferenceNo"))))
                store["Transaction"].Add(new XElement("Transaction", new XElement("Id", Guid.NewGuid()), new XElement("Date", V(e, "Date")),
                    new XElement("SystemType", "Payment"), new XElement("InvoiceNo", V(e, "InvoiceReferenceNo")), new XElement("CustomerId", V(e, "CustomerId")),
                    new XElement("AccountNo", V(e, "AccountNo")), new XElement("Amount", V(e, "Amount")), new XElement("TransactionNo", no)));
            saved.Add(no);
        }
        Save("Voucher", "Transaction");
        return Response("Ok", "Lagret bilag " + string.Join(", ", saved));
    }

    // The next free transaction number in the year of Date (one series per year, whatever SortNo).
    XElement GetEntryId(XElement? arg) =>
        new("EntryId", new XElement("Date", V(arg, "Date")), new XElement("SortNo", V(arg, "SortNo")), new XElement("EntryNo", NextEntryNo(Date(V(arg, "Date")!).Year)));

    int CreateLink()
    {
        int id = NextId("Link", "Id", 7000000);
        store["Link"].Add(new XElement("Link", new XElement("Id", id), new XElement("Created", Now())));
        Save("Link");
        return id;
    }

    // True when the link exists and every line id is a stored transaction; those lines then carry the link.
    bool AddLinkEntries(XElement? item)
    {
        int link = Int(V(item, "LinkId"));
        var ids = Items(item?.Element("LineIds")).Select(x => Guid.Parse(x.Value)).ToList();
        var lines = store["Transaction"].Where(t => ids.Contains(Guid.Parse(V(t, "Id")!))).ToList();
        if (ids.Count == 0 || lines.Count != ids.Distinct().Count() || !store["Link"].Any(l => Int(V(l, "Id")) == link)) return false;
        foreach (var t in lines) t.SetElementValue("LinkId", link);
        Save("Transaction");
        return true;
    }

    // ---- TransactionService
    XElement[] GetTransactions(XElement? sp) => Project(store["Transaction"].Where(t =>
        (V(sp, "DateStart") is not { } from || Date(V(t, "Date")!) >= Date(from))
        && (V(sp, "DateEnd") is not { } to || Date(V(t, "Date")!) <= Date(to))
        && (V(sp, "InvoiceNo") is not { } no || V(t, "InvoiceNo") == no)), []);
}
