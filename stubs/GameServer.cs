// Stands in for the game's server: it keeps each request the client hands it, in order, prints it
// as one line and answers nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Landfall.Network
{
    public class GameServer
    {
        public List<(string Name, object[] Values)> Requests { get; } = new List<(string Name, object[] Values)>();

        public void Send(string name, params object[] values)
        {
            Requests.Add((name, values));
            Console.WriteLine(name + " " + string.Join(" ", values.Select(Format)));
        }

        private static string Format(object value)
        {
            if (value is Array array)
                return "[" + string.Join(", ", array.Cast<object>()) + "]";
            return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
