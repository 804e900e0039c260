/*
 * Round-trips data through the persistence layer: the archive-location service writes, and the
 * unit of work's repositories read the data back in a later scope. Other tests cover a rolled-back
 * transaction, a failed nested transaction, the idle check that touches or refuses a user session,
 * and schema creation on a real SQLite file that a second service provider reuses. For that last
 * test, Compose builds the provider instead of the shared test host.
 */
using Ebys.Application;
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using Ebys.Infrastructure;
using Ebys.Infrastructure.Persistence;
using Ebys.Stubs;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Tests;

public class PersistenceTests
{
    /// <summary>
    /// Shared by every test here. The padded name shows that the service trims on save, and because
    /// the value is a record a test can change one field with a with-expression.
    /// </summary>
    private static readonly CreateArchiveLocationDto Location = new(" Bodrum Arşivi ", "A Blok", "B-01", "D-3", "Raf 2", "Nem ölçer var");

    [Fact]
    public async Task A_saved_entity_comes_back_by_id_and_by_predicate_in_a_new_unit_of_work()
    {
        using var host = new TestHost();
        ArchiveLocationDto saved;
        // Writing in one scope and reading in another shows the row reached the store, not only
        // the first scope's tracked entities.
        using (var scope = host.Scope())
            saved = await scope.Get<IArchiveLocationService>().CreateAsync(Location, "Ayşe Yılmaz");

        using (var scope = host.Scope())
        {
            var uow = scope.Get<IUnitOfWork>();
            var byId = (await uow.ArchiveLocations.GetByIdAsync(saved.Id))!;
            Assert.Equal(("Bodrum Arşivi", "A Blok", "B-01", "D-3", "Raf 2", "Nem ölçer var", "Ayşe Yılmaz"),
                (byId.Name, byId.Building, byId.Room, byId.Cabinet, byId.Shelf, byId.Notes, byId.CreatedBy));
            // Exactly one row matches both the building and the shelf in this compound predicate.
            Assert.Equal(saved.Id, Assert.Single(await uow.ArchiveLocations.FindAsync(x => x.Building == "A Blok" && x.Shelf == "Raf 2")).Id);
            Assert.Equal(saved.Id, (await uow.ArchiveLocations.FirstOrDefaultAsync(x => x.Name.StartsWith("Bodrum")))!.Id);
            Assert.Empty(await uow.ArchiveLocations.FindAsync(x => x.Building == "C Blok"));
        }
    }

    [Fact]
    public async Task A_rolled_back_transaction_leaves_nothing_and_an_inner_rollback_dooms_the_outer_commit()
    {
        using var host = new TestHost();
        using (var scope = host.Scope())
        {
            var uow = scope.Get<IUnitOfWork>();
            await uow.BeginTransactionAsync();
            await scope.Get<IArchiveLocationService>().CreateAsync(Location, "test");
            await uow.RollbackAsync();
            // The rolled-back location is forgotten: a later save on the same unit does not write it.
            await uow.SaveChangesAsync();

            await uow.BeginTransactionAsync();
            await scope.Get<IArchiveLocationService>().CreateAsync(Location with { Name = "Dış" }, "test");
            await uow.BeginTransactionAsync();
            await uow.RollbackAsync();
            // After the inner rollback, the outer commit throws instead of writing the pending
            // location. The empty list read in the next scope confirms that neither create was
            // stored.
            await Assert.ThrowsAsync<InvalidOperationException>(uow.CommitAsync);
        }

        using (var scope = host.Scope())
            Assert.Empty(await scope.Get<IArchiveLocationService>().GetAllAsync());
    }

    [Fact]
    public async Task A_session_idle_for_20_minutes_is_touched_and_one_idle_for_40_is_refused()
    {
        using var host = new TestHost();
        var person = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var now = DateTime.UtcNow;
        // Builds a session last seen idleMinutes ago, with its idle expiry set 30 minutes after
        // that. For 20 the session expires in 10 minutes; for 40 it expired 10 minutes ago. The
        // absolute expiry is eight hours out, so only the idle rule decides.
        UserSession Session(int idleMinutes) => new()
        {
            UserId = person.UserId, LastSeenAtUtc = now.AddMinutes(-idleMinutes), IdleExpiresAtUtc = now.AddMinutes(30 - idleMinutes),
            AbsoluteExpiresAtUtc = now.AddHours(8), CreatedBy = "test"
        };
        var recent = Session(20);
        var stale = Session(40);
        using (var scope = host.Scope())
        {
            await scope.Get<IUnitOfWork>().UserSessions.AddAsync(recent);
            await scope.Get<IUnitOfWork>().UserSessions.AddAsync(stale);
            await scope.Get<IUnitOfWork>().SaveChangesAsync();
        }

        var idle = TimeSpan.FromMinutes(30);
        using (var scope = host.Scope())
        {
            var uow = scope.Get<IUnitOfWork>();
            // With a 30-minute idle window, the recent session is accepted and the stale one
            // refused. The recent session's id under another user id is refused too.
            Assert.NotNull(await uow.ValidateAndTouchUserSessionAsync(recent.Id, person.UserId, idle));
            Assert.Null(await uow.ValidateAndTouchUserSessionAsync(stale.Id, person.UserId, idle));
            Assert.Null(await uow.ValidateAndTouchUserSessionAsync(recent.Id, Guid.NewGuid(), idle));
        }

        using (var scope = host.Scope())
        {
            var touched = (await scope.Get<IUnitOfWork>().UserSessions.GetByIdAsync(recent.Id))!;
            // The touch moved LastSeen to about now, within a one-second margin, and set the idle
            // expiry to exactly LastSeen plus the window.
            Assert.True(touched.LastSeenAtUtc >= now.AddSeconds(-1));
            Assert.Equal(touched.LastSeenAtUtc + idle, touched.IdleExpiresAtUtc);
            // A refused session is left untouched.
            Assert.Equal(stale.LastSeenAtUtc, (await scope.Get<IUnitOfWork>().UserSessions.GetByIdAsync(stale.Id))!.LastSeenAtUtc);
        }
    }

    [Fact]
    public async Task The_schema_is_created_on_an_empty_sqlite_file_and_keeps_data_across_providers()
    {
        var folder = Directory.CreateTempSubdirectory("ebys-file-").FullName;
        var file = Path.Combine(folder, "ebys.db");
        try
        {
            Guid id;
            await using (var provider = Compose(file))
            {
                await using var scope = provider.CreateAsyncScope();
                // EnsureCreated returns true only when it had to create the schema, as it does on
                // this empty file.
                Assert.True(scope.ServiceProvider.GetRequiredService<EbysDbContext>().Database.EnsureCreated());
                id = (await scope.ServiceProvider.GetRequiredService<IArchiveLocationService>().CreateAsync(Location, "test")).Id;
            }
            // Checked after the first provider is disposed, a non-empty file shows that the schema
            // and the row reached disk.
            Assert.True(new FileInfo(file).Length > 0);

            await using (var provider = Compose(file))
            {
                await using var scope = provider.CreateAsyncScope();
                // A second provider on the same file finds the schema already in place and reads
                // the row saved by the first.
                Assert.False(scope.ServiceProvider.GetRequiredService<EbysDbContext>().Database.EnsureCreated());
                Assert.NotNull(await scope.ServiceProvider.GetRequiredService<IUnitOfWork>().ArchiveLocations.GetByIdAsync(id));
            }
        }
        finally
        {
            // Microsoft.Data.Sqlite pools connections, and a pooled connection can keep the file
            // open, so the pools are cleared before the folder is deleted.
            SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>The library composed as the example host does, on the given SQLite file.</summary>
    private static ServiceProvider Compose(string file)
    {
        // Only the connection string is configured, under the Ebys name, so the given file is the
        // database the composed services use.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ConnectionStrings:Ebys"] = $"Data Source={file}" })
            .Build();
        return new ServiceCollection()
            .AddSingleton<IConfiguration>(configuration)
            .AddEbysApplication()
            .AddEbysInfrastructure(configuration)
            .AddEbysStubs()
            .BuildServiceProvider();
    }
}
