// The start: composes the library as a host does, creates the schema on the SQLite file
// (ConnectionStrings:Ebys, default ebys.db), creates a first user when there is none, signs in as
// that user and, as that user, saves a draft document, sends it for approval and reads the inbox.
using System.Security.Claims;
using Ebys.Application;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Ebys.Infrastructure;
using Ebys.Infrastructure.Persistence;
using Ebys.Stubs;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

var configuration = new ConfigurationBuilder().AddEnvironmentVariables().Build();
var services = new ServiceCollection()
    .AddSingleton<IConfiguration>(configuration)
    .AddEbysApplication()
    .AddEbysInfrastructure(configuration)
    .AddEbysStubs();
await using var provider = services.BuildServiceProvider();

const string email = "admin@ebys.local";
const string password = "Ebys.12345";
await using (var setup = provider.CreateAsyncScope())
{
    setup.ServiceProvider.GetRequiredService<EbysDbContext>().Database.EnsureCreated();
    var users = setup.ServiceProvider.GetRequiredService<IUserService>();
    if (!(await users.GetAllAsync()).Any())
    {
        // A user's primary position needs a department and a position definition: the first run
        // makes one of each.
        var uow = setup.ServiceProvider.GetRequiredService<IUnitOfWork>();
        await uow.Departments.AddAsync(new Department { Name = "Yazı İşleri Müdürlüğü", Code = "YIM", CreatedBy = "setup" });
        await uow.SaveChangesAsync();
        await setup.ServiceProvider.GetRequiredService<IPositionService>().CreateAsync(new CreatePositionDto("Şef"), "setup");
        var created = await users.CreateAsync(
            new CreateUserDto("Ayşe", "Yılmaz", email, password, null, null, [], null, null, null), "setup");
        Console.WriteLine($"Created user {created.Email} ({created.Id})");
    }
}

await using var scope = provider.CreateAsyncScope();
var login = await scope.ServiceProvider.GetRequiredService<IAuthService>().LoginAsync(new LoginDto(email, password));
Console.WriteLine($"Login: success={login.Success} user={login.User?.Email} error={login.Error}");
if (!login.Success || login.User is null)
    return 1;

// The host's part: the signed-in user becomes the scope's ClaimsPrincipal.
var me = login.User;
scope.ServiceProvider.GetRequiredService<ClaimsPrincipal>()
    .AddIdentity(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, me.Id.ToString()), new Claim(ClaimTypes.Name, me.Email)], "example"));

var documents = scope.ServiceProvider.GetRequiredService<IDocumentService>();
var draft = await documents.SaveDraftAsync(
    new CreateDocumentDto(DocumentType.Internal, ConfidentialityLevel.Normal, "Standart", "Toplantı Duyurusu",
        "Haftalık birim toplantısı", "Bilgi", "Toplantı Cuma saat 10:00'da yapılacaktır.",
        [new CreateDocumentSignatoryDto(me.Id, SignatoryType.Sign, 1)]),
    me.Id, me.Email);
Console.WriteLine($"Draft saved: {draft.DocumentNumber} \"{draft.Subject}\" status={draft.Status}");

var workflow = scope.ServiceProvider.GetRequiredService<IWorkflowService>();
var sent = await workflow.SendForApprovalAsync(draft.Id, me.Email);
Console.WriteLine($"Sent for approval: {sent.DocumentNumber} status={sent.Status}");

var inbox = (await workflow.GetInboxAsync(me.Id)).ToList();
Console.WriteLine($"Inbox of {me.Email}: {inbox.Count} item(s)");
foreach (var item in inbox)
    Console.WriteLine($"  {item.DocumentNumber} \"{item.Subject}\" {item.ActionLabel}");
return 0;
