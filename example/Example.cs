// Example caller of ISWrapper.
// Usage: mono Example.exe socket HOST PORT APPLICATION TRANSACTION [INPUT...]
//        mono Example.exe soap URL APPLICATION TRANSACTION [INPUT...]
// A 1-D array input is a comma list (1,2,3); an Array2D input is rows split by ';' (a,b;c,d).
using System;
using System.Linq;
using IntegrationServerClient;

class Example
{
    /// <summary>
    /// Prints one line per parameter from the parallel arrays that a metadata call fills. With a
    /// count of -1, which the tests expect for an unknown transaction, the loop prints nothing.
    /// </summary>
    static void PrintMetaData(string label, int count, string[] names, DataTypes[] types, int[] rows, int[] cols)
    {
        for (int i = 0; i < count; i++)
            Console.WriteLine("    " + label + " " + names[i] + ": " + types[i] + " rows " + rows[i] + " cols " + cols[i]);
    }

    /// <summary>
    /// Renders an output in the form the command line uses for inputs. A 3×2 grid
    /// {{1,4},{2,5},{3,6}} gives "1,4;2,5;3,6" and an array gives a comma list. Anything else goes
    /// through ToString, which throws on a null output.
    /// </summary>
    static string Show(object value)
    {
        if (value is object[,] grid)
            return string.Join(";", Enumerable.Range(0, grid.GetLength(0)).Select(r =>
                string.Join(",", Enumerable.Range(0, grid.GetLength(1)).Select(c => grid[r, c]))));
        if (value is object[] list)
            return string.Join(",", list);
        return value.ToString();
    }

    static int Main(string[] args)
    {
        using (var server = new ISWrapper())
        {
            // Any first word other than "socket" means SOAP. SOAP takes a single URL where the
            // socket takes host and port, so the application name sits one argument earlier.
            bool socket = args[0] == "socket";
            int next = socket ? 3 : 2;
            // A SOAP start can succeed with no server behind it (the tests expect the first call
            // to throw WebException), so a bad URL shows up at State() rather than here.
            if (!(socket ? server.InitSocket(args[1], int.Parse(args[2])) : server.InitSOAP(args[1])))
            {
                Console.WriteLine("Could not connect");
                return 1;
            }
            Console.WriteLine("State: " + server.State());
            string[] applications;
            server.AvailableServices(out applications);
            Console.WriteLine("Applications: " + string.Join(", ", applications));
            if (!server.SetService(args[next]))
            {
                Console.WriteLine("Unknown application " + args[next]);
                return 1;
            }
            Console.WriteLine("Application: " + server.Application());

            string[] transactions, names;
            DataTypes[] types;
            int[] rows, cols;
            server.TransactionAvailable(out transactions);
            foreach (string transaction in transactions)
            {
                Console.WriteLine("  " + transaction);
                // This works because C# evaluates arguments left to right: the metadata call fills
                // names, types, rows and cols before they are read as the later arguments.
                PrintMetaData("in ", server.TransactionInputMetaData(transaction, out names, out types, out rows, out cols), names, types, rows, cols);
                PrintMetaData("out", server.TransactionOutputMetaData(transaction, out names, out types, out rows, out cols), names, types, rows, cols);
            }

            string name = args[next + 1];
            string[] texts = args.Skip(next + 2).ToArray();
            int count = server.TransactionInputMetaData(name, out names, out types, out rows, out cols);
            object[] inputs = new object[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                if (i < count && types[i] == DataTypes.IS_2DARRAY)
                {
                    // Rows are split on ';' and cells on ','. The grid's width comes from the
                    // first row, so every row needs that many cells.
                    string[][] cells = texts[i].Split(';').Select(r => r.Split(',')).ToArray();
                    var grid = new string[cells.Length, cells[0].Length];
                    for (int r = 0; r < cells.Length; r++)
                        for (int c = 0; c < cells[r].Length; c++)
                            grid[r, c] = cells[r][c];
                    inputs[i] = grid;
                }
                else if (i < count && types[i] > DataTypes.IS_STRING)
                    inputs[i] = texts[i].Split(',');
                else
                    inputs[i] = texts[i];
            }

            object[] outputs;
            string msg;
            bool ok = server.ExecuteTransaction(name, inputs, out outputs, out msg);
            Console.WriteLine(name + ": " + ok);
            if (ok)
                foreach (object output in outputs)
                    Console.WriteLine("  " + Show(output));
            else
                Console.WriteLine("  " + msg);
            // The exit code is 0 only when the transaction ran.
            return ok ? 0 : 1;
        }
    }
}
