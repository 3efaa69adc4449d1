/*
 * Runs the program's real entry point with no arguments, with console output captured and the
 * working directory pointed at the built program's folder. It then checks the whole printed text
 * line by line against a fixed list. Both the console writer and the directory are put back
 * afterwards, even if the entry point throws.
 */
using Xunit;

// ProgramTests captures the console; no other test may write to it at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelmeRen.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Main_shows_the_set_demo_and_the_reports_of_the_shipped_data()
        {
            // The tests run from tests/bin/<Configuration>/<framework>/; the program runs from
            // src/bin/<Configuration>/, so that "../../baza/" reaches src/baza.
            System.IO.DirectoryInfo izlaz = new System.IO.DirectoryInfo(System.AppContext.BaseDirectory.TrimEnd('/', '\\'));
            // Four Parent steps climb from tests/bin/<Configuration>/<framework>/ to the folder
            // holding tests and src. The Configuration folder's name is reused, so a Debug test
            // run uses the Debug program build.
            string radni = System.IO.Path.Combine(izlaz.Parent.Parent.Parent.Parent.FullName, "src", "bin", izlaz.Parent.Name);

            System.IO.TextWriter konzola = System.Console.Out;
            string direktorijum = System.IO.Directory.GetCurrentDirectory();
            System.IO.StringWriter ispis = new System.IO.StringWriter();
            try
            {
                System.Console.SetOut(ispis);
                System.IO.Directory.SetCurrentDirectory(radni);
                // The empty string array is wrapped in an object array so it is passed as Main's
                // single argument rather than read as Invoke's whole argument list.
                typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // This runs in finally, so later tests see the real console and original directory
                // even after a failure.
                System.Console.SetOut(konzola);
                System.IO.Directory.SetCurrentDirectory(direktorijum);
            }

            // Converting CRLF to LF makes the comparison independent of the platform's newline.
            // The output's last newline leaves a trailing empty element, which the expected list
            // ends with.
            string[] redovi = ispis.ToString().Replace("\r\n", "\n").Split('\n');
            string[] ocekivano =
            {
                "5 has alerady appeard",
                "sk1:", "4", "5", "6", "7", "8", "9", "10", "",
                "sk2:", "8", "9", "10", "11", "12", "13", "14", "15", "",
                "sk1 + sk2:", "4", "5", "6", "7", "8", "9", "10", "11", "12", "13", "14", "15", "",
                "sk1 - sk2:", "4", "5", "6", "7", "",
                "sk1 != sk2",
                "sk3:", "4", "5", "6", "7", "8", "9", "10", "",
                "sk1 == sk3",
                "sk3 je podskup sk1",
                "Element ne postoji!",
                "sk3:", "4", "5", "",
                "sk3 je podskup sk1",
                "sk2 nije podskup sk1",
                "niz:", "4", "5", "6", "7", "8", "9", "10", "",
                "1, Marko", "2, Ana", "3, Jovan", "4, Petar", "",
                "1, 1", "1, 3", "2, 2", "2, 4", "3, 3", "3, 4", "",
                "1, Laptop, 60000", "2, Monitor, 20000", "3, Tastatura, 3000", "4, Kabl, 500", "",
                "Marko : 31500", "Ana : 10250", "Jovan : 1750", "Petar : ", "",
                "Marko : 63000", "",
                "Marko :", "Laptop", "Ana :", "Monitor", "Jovan :", "Petar :", ""
            };
            Assert.Equal(ocekivano, redovi);
        }
    }
}
