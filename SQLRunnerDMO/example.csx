// Example of the SQLRunnerDMO library on its own, for Mono's csharp shell (see README).
using SQLRunnerDMO;

var conn = new SQLConnection();
conn.OpenConnection("demo-server", null, null, true);
foreach (object name in conn.ListOfDatabases())
    Console.WriteLine("database: " + name);
var db = conn.GetDatabase("shop");
db.Execute("CREATE TABLE IF NOT EXISTS item (name TEXT)\nGO\nBEGIN TRANSACTION; INSERT INTO item VALUES ('pen');");
Console.WriteLine("transaction count: " + db.GetTranCount());
db.Execute("COMMIT");
Console.WriteLine("transaction count after COMMIT: " + db.GetTranCount());
conn.Disconnect();
