using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using DataAccess.Entities;
using DataAccess.Enums;
using DataAccess.Providers;
using MethodicDescriptionLib;
using Utilities.FTPHelpers;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The data layer as the screens use it, against the PostgreSQL test database and the FTP server
    /// that tests/run starts. Rows get unique names, so the tests pass again on the same database.
    /// </summary>
    public class DataAccessTests
    {
        private readonly string tag = Guid.NewGuid().ToString("N");

        public DataAccessTests()
        {
            // The provider name and connection string come from App.config, as the app reads them.
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["MethodicConstructorCS"];
            MethodicConstructorDB.Initialize(cs.ConnectionString, cs.ProviderName);
            FileExchanger.InitializeWithUser("127.0.0.1", 2121, "anonymous");
        }

        [Fact]
        public void Initialize_WithWrongPassword_Throws()
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["MethodicConstructorCS"];
            Assert.ThrowsAny<Exception>(() => MethodicConstructorDB.Initialize(cs.ConnectionString.Replace("Password=mc", "Password=wrong"), cs.ProviderName));
        }

        [Theory]
        [InlineData("admin", "admin", true)]
        [InlineData("admin", "Admin", false)]
        [InlineData("nobody", "admin", false)]
        public void SignIn_FindsSeededAdministratorByHashedPassword(string login, string password, bool found)
        {
            string hash = User.HashPassword(password);
            User user = User.SingleOrDefault(o => o.UserSystem == E_UserSystem.Constructor && o.Login == login && o.Password == hash);
            Assert.Equal(found, user != null);
            if (found)
                Assert.Equal(E_UserRights.Administrator, user.Rights);
        }

        [Fact]
        public void Save_InsertsUpdatesAndDeletes_TrackingChanges()
        {
            Methodic methodic = new Methodic { Name1 = tag, Status = (int)E_MethodicStatus.PublishingCompleted, Description = "<a/>" };
            Assert.True(methodic.IsDirty());
            methodic.Save();
            Assert.True(methodic.Id > 0);
            Assert.False(methodic.IsDirty());

            Methodic stored = Methodic.SingleOrDefault(o => o.Id == methodic.Id);
            Assert.False(stored.IsDirty());
            Assert.Equal(new object[] { tag, (int)E_MethodicStatus.PublishingCompleted, "<a/>", null }, new object[] { stored.Name1, stored.Status, stored.Description, stored.IdFilterFunction });

            stored.IdFilterFunction = 7;
            stored.Name2 = "второе";
            Assert.True(stored.IsDirty());
            stored.Save();
            Assert.False(stored.IsDirty());
            Methodic updated = Methodic.SingleOrDefault(o => o.Name1 == tag);
            Assert.Equal(7L, updated.IdFilterFunction);
            Assert.Equal("второе", updated.Name2);
            // A re-read copy stands for the same row (a saved copy replaces its list entry).
            Assert.Equal(methodic, updated);
            Assert.NotEqual(new Methodic(), new Methodic());

            updated.Delete();
            Assert.Null(Methodic.SingleOrDefault(o => o.Id == methodic.Id));
        }

        [Fact]
        public void Save_WritesOnlyTheColumnsChangedInThatCopy()
        {
            // Screens keep their own copies of a row: each save keeps what the others changed.
            Methodic methodic = new Methodic { Name1 = tag, Status = (int)E_MethodicStatus.CompleteForPublish };
            methodic.Save();
            Methodic first = Methodic.SingleOrDefault(o => o.Id == methodic.Id);
            Methodic second = Methodic.SingleOrDefault(o => o.Id == methodic.Id);

            first.Status = (int)E_MethodicStatus.PublishingCompleted;
            first.Save();
            second.IdMethodicGroup = 3;
            second.Save();
            methodic.Save();

            Methodic stored = Methodic.SingleOrDefault(o => o.Id == methodic.Id);
            Assert.Equal((int)E_MethodicStatus.PublishingCompleted, stored.Status);
            Assert.Equal(3L, stored.IdMethodicGroup);
            stored.Delete();
        }

        [Fact]
        public void StaticQueries_AllSingleOrDefaultExistsSingleOrNewDelete()
        {
            MethodicGroup first = new MethodicGroup { Name1 = tag, Name2 = "a" };
            first.Save();
            new MethodicGroup { Name1 = tag, Name2 = "b" }.Save();

            Assert.Null(MethodicGroup.SingleOrDefault(o => o.Name1 == tag + "x"));
            Assert.Equal("b", MethodicGroup.SingleOrDefault(o => o.Name1 == tag && o.Name2 == "b").Name2);
            // Several matches give the first one, not an error.
            Assert.Equal(first.Id, MethodicGroup.SingleOrDefault(o => o.Name1 == tag).Id);
            Assert.True(MethodicGroup.Exists(o => o.Name2 == "a" && o.Name1 == tag));
            Assert.False(MethodicGroup.Exists(o => o.Name1 == tag + "x"));
            Assert.Equal(first.Id, MethodicGroup.SingleOrNew(o => o.Id == first.Id).Id);
            Assert.Equal(0, MethodicGroup.SingleOrNew(o => o.Name1 == tag + "x").Id);
            Assert.Equal(2, MethodicGroup.All().Count(o => o.Name1 == tag));

            Assert.Equal(2, MethodicGroup.Delete(o => o.Name1 == tag));
            Assert.Equal(0, MethodicGroup.Delete(o => o.Name1 == tag));
            Assert.False(MethodicGroup.Exists(o => o.Name1 == tag));
        }

        [Fact]
        public void ResourceProvider_SavesGetsAndDeletesTheFilesOfARecord()
        {
            string source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), tag + "src")).FullName;
            string target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), tag + "dst")).FullName;
            File.WriteAllText(Path.Combine(source, "old.dll"), "old");
            File.WriteAllText(Path.Combine(source, "f.dll"), "библиотека");
            File.WriteAllText(Path.Combine(source, "f.txt"), "text");
            FilterFunction function = new FilterFunction { Name = tag };

            ResourceProvider.SaveFiles(function, new List<string> { Path.Combine(source, "old.dll") });
            long idResource = function.IdResource.Value;
            function.Save();
            // A second save replaces the files of the same resource.
            ResourceProvider.SaveFiles(function, new List<string> { Path.Combine(source, "f.dll"), Path.Combine(source, "f.txt") });
            function.Save();

            FilterFunction stored = FilterFunction.SingleOrDefault(o => o.Name == tag);
            Assert.Equal(idResource, stored.IdResource);
            Assert.Equal("f.dll,f.txt", stored.Resource.Name);
            Assert.Equal(new[] { "f.dll", "f.txt" }, FileExchanger.ListDirectory("files/" + idResource).OrderBy(o => o));

            ResourceProvider.GetFiles(target, stored);
            Assert.Equal("библиотека", File.ReadAllText(Path.Combine(target, "f.dll")));
            Assert.Equal("text", File.ReadAllText(Path.Combine(target, "f.txt")));

            ResourceProvider.DeleteFile(idResource);
            Assert.False(Resource.Exists(o => o.Id == idResource));
            Assert.DoesNotContain(idResource.ToString(), FileExchanger.ListDirectory("files"));
            stored.Delete();
            Directory.Delete(source, true);
            Directory.Delete(target, true);
        }
    }
}
