/*
 * Exercises the ADO helpers against Access (.mdb) files and SQL Server catalogs created fresh in a
 * per-test temporary folder. Two factories build opened connections and run setup SQL, and two
 * helpers read and write an identity column's Seed property through an ADOX catalog bound to the
 * wrapper's connection. The tests cover opening and closing through disposable actions, linking
 * Jet and ODBC tables, reading table metadata, sorting tables by foreign keys, reseeding identity
 * columns, copying rows and building connection strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalviDex.Base;
using Xunit;

namespace GalviDex.Tests
{
    public class ADOTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty folder and
        /// its files never meet those of another test.
        /// </summary>
        readonly string folder = Dialogs.NewFolder();

        /// <summary>
        /// The variable is process-wide; it stays per test only because the assembly turns off test
        /// parallelization.
        /// </summary>
        public ADOTests()
        {
            // The SQL Server stand-in keeps its catalogs here.
            Environment.SetEnvironmentVariable("GALVIDEX_SQLSERVER_DIR", folder);
        }

        /// <summary>
        /// Creates name.mdb in the test folder, opens it and runs each command in order; the
        /// connection comes back still open, so tests that need it closed call Close themselves.
        /// </summary>
        MSJetADOConnectionWrapper Mdb(string name, params string[] commands)
        {
            var path = Path.Combine(folder, name + ".mdb");
            WTADOExtensions.CreateMdb(path);
            var mdb = new MSJetADOConnectionWrapper(path);
            mdb.Open();
            foreach (var sql in commands)
                mdb.ExecuteNonQuery(sql);
            return mdb;
        }

        /// <summary>
        /// The catalog is created through ADOX from the wrapper's own connection string before the
        /// wrapper opens, then each command runs in order on the open connection.
        /// </summary>
        MSSQLADOConnectionWrapper SqlCatalog(string catalog, params string[] commands)
        {
            var sql = new MSSQLADOConnectionWrapper("server") { DbSpecificInfo = new DataDbSpecificInfo { Catalog = catalog } };
            new ADOX.CatalogClass().Create(sql.GetConnectionString());
            sql.Open();
            foreach (var command in commands)
                sql.ExecuteNonQuery(command);
            return sql;
        }

        /// <summary>
        /// Orders has an autoincrement id, which the reseeding tests rely on; ThreeOrders adds
        /// three rows in one statement, so ExecuteNonQuery reports 3.
        /// </summary>
        const string Orders = "CREATE TABLE Orders (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT)";
        const string ThreeOrders = "INSERT INTO Orders (name) VALUES ('a'), ('b'), ('c')";

        /// <summary>
        /// Binds a fresh ADOX catalog to the wrapper's connection and reads the Seed property of
        /// the table's id column as an int, so the connection must be open.
        /// </summary>
        static int Seed(WTADOConnectionWrapper connw, string table)
        {
            var catalog = new ADOX.CatalogClass();
            catalog.let_ActiveConnection(connw.Connection);
            return (int)catalog.Tables[table].Columns["id"].Properties["Seed"].Value;
        }

        /// <summary>
        /// Writes the Seed directly, letting a test put it below the ids already stored before
        /// asking FixSequence to repair it.
        /// </summary>
        static void SetSeed(WTADOConnectionWrapper connw, string table, int seed)
        {
            var catalog = new ADOX.CatalogClass();
            catalog.let_ActiveConnection(connw.Connection);
            catalog.Tables[table].Columns["id"].Properties["Seed"].Value = seed;
        }

        [Fact]
        public void CreateMdbMakesADatabaseThatOpensAndClosesThroughAnAction()
        {
            var path = Path.Combine(folder, "new.mdb");
            WTADOExtensions.CreateMdb(path);
            var mdb = new MSJetADOConnectionWrapper(path);

            // The action opens the connection for the using block and closes it on dispose, which
            // the IsOpened asserts check on both sides.
            using (ADOConnectionAction.GetInstance(mdb))
            {
                Assert.True(mdb.IsOpened);
                mdb.ExecuteNonQuery(Orders);
                Assert.Equal(3, mdb.ExecuteNonQuery(ThreeOrders));
            }
            Assert.False(mdb.IsOpened);

            // A second action reopens the same file, showing that the rows written in the first
            // block were kept.
            using (ADOConnectionAction.GetInstance(mdb))
                Assert.Equal(3, WTADOExtensions.ExecuteScalar(mdb, "SELECT COUNT(*) FROM Orders"));
        }

        [Fact]
        public void JetTablesAreLinkedReadAndRemoved()
        {
            var back = Mdb("back", Orders, ThreeOrders);
            var front = Mdb("front");

            // With prefix "L_" each source table is linked under the prefixed name, so Orders in
            // back appears as L_Orders in front.
            WTADOExtensions.AddLinkedTables(front, "L_", back.Datasource, new[] { "Orders" });
            // front has no tables of its own, so Single finds the link alone; its type is LINK and
            // LinkDS is the back file's path.
            var link = WTADOExtensions.GetTables(front).Single();
            Assert.Equal("L_Orders", link.Name);
            Assert.Equal("LINK", link.Type);
            Assert.Equal(back.Datasource, link.LinkDS);
            Assert.Equal(new[] { "id", "name" }, link.Columns.Select(c => c.Name));
            Assert.Equal(3, WTADOExtensions.ExecuteScalar(front, "SELECT COUNT(*) FROM L_Orders WHERE name <> ''"));

            // Removal takes the same prefix and source names and drops only the link; the back
            // table stays, and lower-case "orders" still finds it, so the name lookup ignores
            // case.
            WTADOExtensions.RemoveLinkedTables(front, "L_", new[] { "Orders" });
            Assert.False(WTADOExtensions.TableMetaExists(front, "L_Orders"));
            Assert.True(WTADOExtensions.TableMetaExists(back, "orders"));
        }

        [Fact]
        public void SqlServerTablesAreLinkedForTheLifeOfTheAction()
        {
            var sql = SqlCatalog("Shop", "CREATE TABLE Items (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT)", "INSERT INTO Items (name) VALUES ('x'), ('y')");
            var front = Mdb("front");
            // front is closed first; the assert inside shows that the linked-tables action leaves
            // it closed, so the test opens it through its own action.
            front.Close();

            // For the life of this action the SQL Server table Items is linked into front as
            // ShopItems through the ODBC provider string; disposing it removes the link again, as
            // the check after the block shows.
            using (LinkedTablesAction.GetInstance(front, new[] { "ShopItems" }, sql.GetLinkProviderString, new[] { "Items" }))
            {
                Assert.False(front.IsOpened);
                using (ADOConnectionAction.GetInstance(front))
                {
                    var link = WTADOExtensions.GetTables(front, new[] { "ShopItems" }).Single();
                    // An ODBC link reports type PASS-THROUGH, where a Jet link reports LINK.
                    Assert.Equal("PASS-THROUGH", link.Type);
                    Assert.StartsWith("ODBC;", link.LinkDS);
                    Assert.Equal(2, WTADOExtensions.ExecuteScalar(front, "SELECT COUNT(*) FROM ShopItems"));
                }
            }
            using (ADOConnectionAction.GetInstance(front))
                Assert.False(WTADOExtensions.TableMetaExists(front, "ShopItems"));
        }

        [Fact]
        public void MetadataNamesTablesLinksAndTheirSources()
        {
            var back = Mdb("back", Orders, "CREATE TABLE Lines (id INTEGER PRIMARY KEY, orderId INTEGER REFERENCES Orders(id))");
            var front = Mdb("front");
            // This overload takes the link names as a list rather than a prefix, so Lines is
            // linked under its own name.
            WTADOExtensions.AddLinkedTables(front, new[] { "Lines" }, back.Datasource, new[] { "Lines" });
            front.Close();

            // The filter "LINES" finds Lines, so table names match regardless of case.
            var lines = WTADOExtensions.GetTables(back, new[] { "LINES" }).Single();
            Assert.Equal("TABLE", lines.Type);
            Assert.Equal("", lines.LinkDS);
            // Lines has two keys: its primary key, whose RelatedTable is empty, and the foreign
            // key to Orders.
            Assert.Equal(new[] { "", "Orders" }, lines.Keys.Select(k => k.RelatedTable));
            Assert.True(WTADOExtensions.GetTables(back, new[] { "Orders" }).Single().HasAutoincrementColumn);
            // Lines declares a plain INTEGER PRIMARY KEY, which does not count as autoincrement,
            // while Orders does.
            Assert.False(lines.HasAutoincrementColumn);

            // GetTableLink takes the front file's path, so it works while front is closed, and it
            // returns null for an unknown table.
            Assert.Equal(back.Datasource, WTADOExtensions.GetTableLink(front.Datasource, "Lines"));
            Assert.Null(WTADOExtensions.GetTableLink(front.Datasource, "Missing"));
            // GetLinkDataSource works on the connection itself, so front is reopened; unlike
            // GetTableLink it throws ArgumentException for an unknown table.
            front.Open();
            Assert.Equal(new GenericDataSource(back.Datasource), WTADOExtensions.GetLinkDataSource(front, "Lines"));
            Assert.Throws<ArgumentException>(() => WTADOExtensions.GetLinkDataSource(front, "Missing"));
            Assert.False(WTADOExtensions.TableMetaExists(front, "Missing"));

            // Locations compare by what they point at: a bare path equals the Jet connection
            // string for that path, and the ODBC link string equals the OLEDB connection string
            // for the same server and catalog.
            Assert.True(WTADOExtensions.IsSameDataSourceLocation(back.Datasource, back.GetConnectionString()));
            Assert.False(WTADOExtensions.IsSameDataSourceLocation(back.Datasource, front.Datasource));
            var sql = new MSSQLADOConnectionWrapper("server") { DbSpecificInfo = new DataDbSpecificInfo { Catalog = "Shop" } };
            Assert.True(WTADOExtensions.IsSameDataSourceLocation(sql.GetLinkProviderString, sql.GetConnectionString()));
        }

        [Fact]
        public void TablesAreSortedAfterTheTablesTheyReferTo()
        {
            // The tables are created before the ones they reference, so the sorted order cannot
            // come from creation order.
            var mdb = Mdb("shop",
                "CREATE TABLE Lines (id INTEGER PRIMARY KEY, orderId INTEGER REFERENCES Orders(id), productId INTEGER REFERENCES Products(id))",
                "CREATE TABLE Orders (id INTEGER PRIMARY KEY, customerId INTEGER REFERENCES Customers(id))",
                "CREATE TABLE Products (id INTEGER PRIMARY KEY)",
                "CREATE TABLE Customers (id INTEGER PRIMARY KEY)");

            var sorted = WTADOExtensions.GetTablesSortedByRelations(mdb);
            Assert.Equal(4, sorted.Count);
            Assert.True(sorted.IndexOf("Customers") < sorted.IndexOf("Orders"));
            Assert.True(sorted.IndexOf("Orders") < sorted.IndexOf("Lines"));
            Assert.True(sorted.IndexOf("Products") < sorted.IndexOf("Lines"));

            // Orders refers to Customers, which the list leaves out, yet the call returns without
            // error and keeps only the listed tables, with the referenced one first.
            Assert.Equal(new[] { "Orders", "Lines" }, WTADOExtensions.GetTablesSortedByRelations(mdb, new List<string> { "Lines", "Orders" }));
        }

        [Fact]
        public void SortingFailsOnAKeyToATableOutsideTheSort()
        {
            // Orders is never created, so Lines holds a key to a table missing from the database,
            // and sorting throws WTDataException.
            var mdb = Mdb("shop", "CREATE TABLE Lines (id INTEGER PRIMARY KEY, orderId INTEGER REFERENCES Orders(id))");
            Assert.Throws<WTDataException>(() => WTADOExtensions.GetTablesSortedByRelations(mdb));
        }

        [Fact]
        public void SortingEndsOnTablesThatReferToEachOther()
        {
            var mdb = Mdb("shop",
                "CREATE TABLE A (id INTEGER PRIMARY KEY, bId INTEGER REFERENCES B(id))",
                "CREATE TABLE B (id INTEGER PRIMARY KEY, aId INTEGER REFERENCES A(id))");
            // A and B refer to each other; the sort still returns, giving each table once with B
            // first.
            Assert.Equal(new[] { "B", "A" }, WTADOExtensions.GetTablesSortedByRelations(mdb));
        }

        [Fact]
        public void FixSequenceRaisesAJetSeedThroughTheLink()
        {
            var back = Mdb("back", Orders, ThreeOrders);
            // Seed 2 lies below the ids already held by the three rows, which is the case
            // FixSequence must repair.
            SetSeed(back, "Orders", 2);
            var front = Mdb("front");
            WTADOExtensions.AddLinkedTables(front, "L_", back.Datasource, new[] { "Orders" });

            // Only the link name is passed, yet the seed changes in the back file that the link
            // points to.
            WTADOExtensions.FixSequence(front, new[] { "L_Orders" });

            back.Open();
            // The seed is raised to 4 for the three stored rows; a further SetSequenceSeed on the
            // repaired table returns false and leaves it at 4.
            Assert.Equal(4, Seed(back, "Orders"));
            Assert.False(back.SetSequenceSeed("Orders", "id"));
            Assert.Equal(4, Seed(back, "Orders"));
        }

        [Fact]
        public void FixSequenceReseedsSqlServerThroughCheckIdent()
        {
            var sql = SqlCatalog("Shop", Orders, ThreeOrders);
            // Seed 1 is likewise below the stored rows; FixSequence on the SQL Server connection,
            // given the plain table name, brings it to 4 as with Jet.
            SetSeed(sql, "Orders", 1);

            WTADOExtensions.FixSequence(sql, new[] { "Orders" });

            Assert.Equal(4, Seed(sql, "Orders"));
        }

        [Fact]
        public void TransferTableDataCopiesRowsFromATableOrALink()
        {
            var back = Mdb("back", Orders, ThreeOrders);
            // front's own Orders already holds the row with id 2.
            var mdb = Mdb("front", Orders, "CREATE TABLE Names (name TEXT)", "INSERT INTO Orders (id, name) VALUES (2, 'b')");
            WTADOExtensions.AddLinkedTables(mdb, "L_", back.Datasource, new[] { "Orders" });

            // With primaryField set, rows whose id already exists in the target are skipped: three
            // rows from the link plus the one already there give 3, not 4.
            WTADOExtensions.TransferTableData(mdb, "L_Orders", "Orders", primaryField: "id");
            Assert.Equal(3, WTADOExtensions.ExecuteScalar(mdb, "SELECT COUNT(*) FROM Orders"));

            // Without primaryField every call appends all rows of the named fields, so two copies
            // of three rows give 6.
            WTADOExtensions.TransferTableData(mdb, "Orders", "Names", fields: "name");
            WTADOExtensions.TransferTableData(mdb, "Orders", "Names", fields: "name");
            Assert.Equal(6, WTADOExtensions.ExecuteScalar(mdb, "SELECT COUNT(*) FROM Names"));
        }

        [Fact]
        public void ConnectionStringsFollowTheSecuritySettings()
        {
            // A Jet string holds just the provider and path; giving a system database adds the Jet
            // OLEDB:System Database part at the end.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/db/a.mdb", new MSJetADOConnectionWrapper("/db/a.mdb").GetConnectionString());
            Assert.EndsWith(";Jet OLEDB:System Database=/db/system.mdw", new MSJetADOConnectionWrapper("/db/a.mdb", "/db/system.mdw").GetConnectionString());

            var sql = new MSSQLADOConnectionWrapper("srv") { DbSpecificInfo = new DataDbSpecificInfo { Catalog = "Shop" } };
            // With no user, the argument-less call uses Trusted_Connection=yes,
            // GetConnectionString(false) uses Integrated Security=SSPI instead, and the ODBC link
            // string also asks for a trusted connection.
            Assert.Equal("Provider=SQLOLEDB;Data Source=srv;Trusted_Connection=yes;Initial Catalog=Shop;ConnectionTimeout=15", sql.GetConnectionString());
            Assert.Contains(";Integrated Security=SSPI;", sql.GetConnectionString(false));
            Assert.StartsWith("ODBC;", sql.GetLinkProviderString);
            Assert.Contains("Trusted_Connection=yes", sql.GetLinkProviderString);

            // A user id alone appears only in the true form; the false form adds User ID once a
            // password is set too, and the link string then carries Uid and Pwd.
            sql.UserId = "joe";
            Assert.Contains(";User ID=joe;Initial Catalog", sql.GetConnectionString(true));
            Assert.DoesNotContain("User ID", sql.GetConnectionString(false));
            sql.Password = "pw";
            Assert.Contains(";User ID=joe;Password=pw;", sql.GetConnectionString(false));
            Assert.Contains("Uid=joe;Pwd=pw", sql.GetLinkProviderString);

            // A full connection string is parsed: its Initial Catalog is kept and becomes DATABASE
            // in the ODBC link string.
            var fromString = new MSSQLADOConnectionWrapper("Provider=SQLOLEDB;Data Source=srv01;Initial Catalog=shop");
            Assert.Contains(";Initial Catalog=shop;", fromString.GetConnectionString());
            Assert.Contains(";DATABASE=shop;", fromString.GetLinkProviderString);
        }
    }
}
