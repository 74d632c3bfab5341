// Stand-in for ADOX (Microsoft ADO Ext. for DDL and Security, a COM library), for
// ClientUtil.Comm.AccessDatabase, which creates its .mdb with Catalog.Create. No Jet engine exists
// here: Create only makes the empty file named by the connection string's Data Source.
using System;
using System.Data.Common;
using System.IO;

namespace ADOX
{
    /// <summary>
    /// ADOX.Catalog
    /// </summary>
    public class Catalog
    {
        public void Create(string ConnectString)
        {
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder { ConnectionString = ConnectString };
            string file = Convert.ToString(csb["Data Source"]);
            // Like ADOX, an existing database is not overwritten.
            if (File.Exists(file)) throw new IOException("Database already exists: " + file);
            File.Create(file).Dispose();
        }
    }

    public class CatalogClass : Catalog
    {
    }
}
