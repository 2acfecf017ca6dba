using System;
using System.Linq;
using System.Net;
using System.Web.Services.Protocols;
using Xunit;
using Acc = SO.Service_Ref_AccountService;
using Auth = SO.Service_Ref_Authenticate;
using Cmp = SO.Service_Ref_CompanyService;
using Inv = SO.Service_Ref_InvoiceService;
using Per = SO.Service_Ref_PersonService;
using Prd = SO.Service_Ref_ProductService;
using Trn = SO.Service_Ref_TransactionService;

// The SO proxies against the SO stand-in (SO_SERVICE_URL), called the way SO_Synchronization calls them.
// SO_TEST_APPID, SO_TEST_USER and SO_TEST_PASSWORD hold the credentials the stand-in was started with.
public class SoapProxyTests
{
    readonly CookieContainer cookies = new CookieContainer();
    readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 10);

    static Auth.Credential Credential(string password)
    {
        return new Auth.Credential
        {
            ApplicationId = new Guid(Environment.GetEnvironmentVariable("SO_TEST_APPID")),
            IdentityId = Guid.Empty,
            Username = Environment.GetEnvironmentVariable("SO_TEST_USER"),
            Password = password
        };
    }

    // As SO_Synchronization.Authenticate: HasSession, else Login; every client shares the cookie container.
    CookieContainer Session()
    {
        return TestSetup.Session(cookies);
    }

    [Fact]
    public void Login_refuses_a_wrong_password_and_the_session_cookie_is_reused()
    {
        var auth = new Auth.Authenticate { CookieContainer = cookies };
        Assert.False(auth.HasSession());
        Assert.True(string.IsNullOrEmpty(auth.Login(Credential("wrong"))));
        Assert.False(auth.HasSession());
        var company = new Cmp.CompanyService { CookieContainer = cookies };
        Assert.Throws<SoapException>(() => company.GetCompanies(new Cmp.CompanySearchParameters(), new[] { "Id" }));

        string id = auth.Login(Credential(Environment.GetEnvironmentVariable("SO_TEST_PASSWORD")));
        Assert.False(string.IsNullOrEmpty(id));
        Assert.True(new Auth.Authenticate { CookieContainer = cookies }.HasSession());
        Assert.NotNull(company.GetCompanies(new Cmp.CompanySearchParameters(), new[] { "Id" }));
        Assert.False(new Auth.Authenticate { CookieContainer = new CookieContainer() }.HasSession());
    }

    [Fact]
    public void Company_is_created_found_by_ExternalId_merged_and_related()
    {
        var service = new Cmp.CompanyService { CookieContainer = Session(), Timeout = -1 };
        DateTime before = DateTime.UtcNow.AddSeconds(-1);
        var saved = service.SaveCompanies(new[] { new Cmp.Company
        {
            Name = "Kunde AS", ExternalId = unique, NickName = "7", Type = Cmp.CompanyType.Business,
            Addresses = new Cmp.Addresses { Post = new Cmp.Address { Street = "Gate 1", PostalArea = "OSLO", City = "Oslo" } },
            PhoneNumbers = new Cmp.PhoneNumbers { Mobile = new Cmp.PhoneNumber { Value = "99999999" } },
            EmailAddresses = new Cmp.EmailAddresses { Invoice = new Cmp.EmailAddress { Value = "a@b.no" } }
        } });
        int id = saved[0].Id;
        Assert.True(id > 0);

        var found = service.GetCompanies(new Cmp.CompanySearchParameters { ExternalId = unique }, new[] { "Id", "Name", "ExternalId", "NickName" });
        Assert.Equal(id, found.Single().Id);
        // A company carrying only Id and Name keeps its other members (S.2.cs re-saves partial objects).
        service.SaveCompanies(new[] { new Cmp.Company { Id = id, Name = "Kunde 2 AS" } });
        service.SaveRelations(new[] { new Cmp.Relation { CompanyId = id, ContactId = 123, FirstName = "Ola" }, null });

        var full = service.GetCompanies(new Cmp.CompanySearchParameters { ChangedAfter = before }, new[] { "Id", "OrganizationNumber", "Name", "FirstName",
            "ExternalId", "NickName", "Addresses", "PhoneNumbers", "EmailAddresses", "Url", "Country", "Type", "Status", "Relations" }).Single(c => c.Id == id);
        Assert.Equal("Kunde 2 AS", full.Name);
        Assert.Equal(unique, full.ExternalId);
        Assert.Equal(Cmp.CompanyType.Business, full.Type);
        Assert.Equal("", full.Addresses.Post.PostalCode);
        Assert.Equal("99999999", full.PhoneNumbers.Mobile.Value);
        Assert.Equal(123, full.Relations.Single().ContactId);
        Assert.Equal(id, service.GetCompanies(new Cmp.CompanySearchParameters { CompanyId = id }, new[] { "Id", "Name" }).Single().Id);
    }

    [Fact]
    public void Person_is_created_found_by_Id_and_updated()
    {
        var service = new Per.PersonService { CookieContainer = Session() };
        int id = service.SavePerson(new Per.PersonItem
        {
            CustomerId = 1000001, FirstName = "Kari", LastName = "Nordmann", Url = "", FaxNumber = new Per.FaxNumber { Value = "" },
            EmailAddresses = new[] { new Per.EmailAddress { Value = "kari@b.no" } }, PhoneNumbers = new[] { new Per.PhoneNumber { Value = "12345678" } }
        });
        Assert.True(id > 0);

        var found = service.GetPersonsDetailed(new Per.PersonSearchParameters { Id = id }).Single();
        Assert.Equal("Kari", found.FirstName);
        Assert.Equal("", found.FaxNumber.Value);
        Assert.Equal("12345678", found.PhoneNumbers.Single().Value);
        var again = service.GetPersons(new Per.PersonSearchParameters { Id = id }).Single();
        again.LastName = "Hansen";
        Assert.Equal(id, service.SavePerson(again));
        Assert.Equal("Hansen", service.GetPersonsDetailed(new Per.PersonSearchParameters { Id = id }).Single().LastName);
    }

    [Fact]
    public void Category_and_product_are_created_and_found_by_No()
    {
        var service = new Prd.ProductService { CookieContainer = Session() };
        var category = service.SaveCategories(new[] { new Prd.Category { Name = "Standard" } })[0];
        Assert.True(category.Id > 0);
        Assert.NotEqual(int.MinValue, category.ParentId);
        Assert.Contains(service.GetCategories(new[] { "Id", "No", "Name", "ParentId" }), c => c.Id == category.Id && c.Name == "Standard");

        var saved = service.SaveProducts(new[] { new Prd.Product { No = unique, Name = "Vare", Price = 12.35m, InPrice = 0, Stock = 0, TaxRate = 25, Weight = 0, StatusId = 1, CategoryId = category.Id } });
        Assert.True(saved[0].Id > 0);
        var found = service.GetProducts(new Prd.ProductSearchParameters { No = unique }, new[] { "Id", "No", "Name" });
        Assert.Equal(saved[0].Id, found.Single().Id);
        Assert.Equal("Vare", found.Single().Name);
        Assert.NotNull(service.GetDiscountMatrixCategory());
    }

    static Inv.InvoiceOrder Order(Inv.OrderSlipStateType status, decimal total)
    {
        return new Inv.InvoiceOrder
        {
            CustomerId = 1000001, CustomerName = "Kunde AS", OrderStatus = status, Distributor = Inv.Distributor.Manual, DateOrdered = DateTime.Now,
            YourReference = "10", ReferenceNumber = "10", OrderTotalIncVat = total, OrderTotalVat = total / 5,
            Addresses = new Inv.Addresses { Post = new Inv.Address { Street = "Gate 1", PostalArea = "OSLO", City = "Oslo" } },
            InvoiceRows = new[] { new Inv.InvoiceRow { ProductId = 4000001, RowId = 1, Price = total, Name = "Vare", DiscountRate = 0, Quantity = 1 } }
        };
    }

    [Fact]
    public void Invoiced_order_gets_an_invoice_number_and_is_found_by_order_and_invoice_id()
    {
        var service = new Inv.InvoiceService { CookieContainer = Session(), Timeout = -1 };
        var saved = service.SaveInvoices(new[] { Order(Inv.OrderSlipStateType.Invoiced, 125m), Order(Inv.OrderSlipStateType.Web, 50m) });
        Assert.True(saved[0].OrderId > 0 && saved[0].InvoiceId > 0);
        Assert.Equal(int.MinValue, saved[1].InvoiceId);

        var byOrder = service.GetInvoices(new Inv.InvoiceSearchParameters { OrderIds = new[] { saved[0].OrderId } }, new[] { "OrderId", "InvoiceId" }, new[] { "ProductId" });
        Assert.Equal(saved[0].InvoiceId, byOrder.Single().InvoiceId);
        var props = new[] { "OrderId", "InvoiceId", "OrderTotalIncVat", "PaymentAmount" };
        var byInvoice = service.GetInvoices(new Inv.InvoiceSearchParameters { InvoiceIds = new[] { saved[0].InvoiceId } }, props, props);
        Assert.Equal(125m, byInvoice.Single().OrderTotalIncVat);
    }

    [Fact]
    public void Voucher_is_saved_once_and_its_invoice_lines_are_linked()
    {
        var cookies = Session();
        int invoiceNo = new Inv.InvoiceService { CookieContainer = cookies }.SaveInvoices(new[] { Order(Inv.OrderSlipStateType.Invoiced, 125m) })[0].InvoiceId;
        var account = new Acc.AccountService { CookieContainer = cookies, Timeout = -1 };
        int transNo = account.GetEntryId(new Acc.EntryId { Date = DateTime.Now, SortNo = 1 }).EntryNo;
        Assert.True(transNo > 0);

        var entries = new[]
        {
            new Acc.Entry { AccountNo = 1500, CustomerId = 1000001, Date = DateTime.Today, DueDate = DateTime.Today.AddDays(1), Amount = -125m, CurrencyId = "NOK", Comment = "Faktura", InvoiceReferenceNo = invoiceNo.ToString() },
            new Acc.Entry { AccountNo = 1920, Date = DateTime.Today, DueDate = DateTime.Today.AddDays(1), Amount = 125m, CurrencyId = "NOK", Comment = "Bank" }
        };
        var list = new Acc.BundleList { AllowDifference = true, SaveOption = 1, Bundles = new[] { new Acc.Bundle { YearId = DateTime.Now.Year, Name = "Kasse",
            Vouchers = new[] { new Acc.Voucher { TransactionNo = transNo, Sort = 6, Entries = entries } } } } };
        Assert.Equal(Acc.ResponsType.OK, account.SaveBundleList(list).Type);
        Assert.Equal(Acc.ResponsType.DataAlreadySaved, account.SaveBundleList(list).Type);

        var lines = new Trn.TransactionService { CookieContainer = cookies, Timeout = -1 }.GetTransactions(new Trn.TransactionSearchParameters
            { InvoiceNo = invoiceNo.ToString(), DateStart = DateTime.UtcNow.AddYears(-1), DateEnd = DateTime.UtcNow.AddDays(1) });
        var types = lines.Select(l => l.SystemType).OrderBy(t => t).ToArray();
        Assert.Equal(new[] { Trn.TransactionSystemType.InvoiceCustomer, Trn.TransactionSystemType.Payment }, types);

        int link = account.CreateLink();
        Assert.True(link > 0);
        Assert.True(account.AddLinkEntries(new Acc.LinkEntryItem { LinkId = link, LineIds = lines.Select(l => l.Id).ToArray() }));
        Assert.False(account.AddLinkEntries(new Acc.LinkEntryItem { LinkId = link, LineIds = new[] { Guid.NewGuid() } }));
    }
}
