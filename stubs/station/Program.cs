// Stand-in for the charging station, a device these machines do not have. It plays the station's
// line protocol on standard input and output, one CRLF-ended line per command, as Command sends
// and expects it; socat joins it to a pseudo-terminal (see README.md).
using System;
using System.Globalization;

namespace SBStation
{
    static class Program
    {
        // Factory values of No.1 to No.28 (slot 0 unused); No.1 is kept in tenths.
        static readonly string[] Factory = { "", "100", "100", "24", "0", "0",
                                             "800", "800", "800", "800",
                                             "400", "400", "400", "400",
                                             "200", "200", "200", "200",
                                             "30", "30", "30", "3000", "0", "20", "1000", "5", "300", "1",
                                             "0,0,0,0,0,0,1,1,1,1,1,1,2,2,2,2,2,2,3,3,3,3,3,3" };

        static string[] param = (string[])Factory.Clone();

        static void Main()
        {
            Console.Out.NewLine = "\r\n";
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.TrimEnd('\r');
                if (line == "para,read")
                {
                    for (int n = 1; n <= 28; n++)
                    {
                        string value = param[n];
                        if (n == 1)
                        {
                            value = (decimal.Parse(value, CultureInfo.InvariantCulture) / 10).ToString(CultureInfo.InvariantCulture);
                        }
                        Console.WriteLine(n + "," + value);
                    }
                    Console.WriteLine("OK");
                }
                else if (line.StartsWith("para,chag,"))
                {
                    Console.WriteLine(Change(line.Substring("para,chag,".Length)));
                }
                else if (line == "para,save")
                {
                    Console.WriteLine("OK");
                }
                else if (line == "para,init")
                {
                    param = (string[])Factory.Clone();
                    Console.WriteLine("OK");
                }
                else if (line.StartsWith("rtcs,"))
                {
                    Console.WriteLine(SetClock(line.Split(',')));
                }
                else
                {
                    Console.WriteLine("NG");
                }
                Console.Out.Flush();
            }
        }

        // "NN,value": the value is the rest of the line, so No.28 keeps its commas.
        static string Change(string args)
        {
            int comma = args.IndexOf(',');
            int no;
            int tenths;
            if (comma < 0 || !int.TryParse(args.Substring(0, comma), out no) || no < 1 || no > 28)
            {
                return "ER";
            }
            string value = args.Substring(comma + 1);
            if (value == "" || (no == 1 && !int.TryParse(value, out tenths)))
            {
                return "ER";
            }
            param[no] = value;
            return "OK";
        }

        // rtcs,YYYY,MM,DD,W,hh,mm,ss with W = 1 (Sunday) to 7 (Saturday).
        static string SetClock(string[] f)
        {
            DateTime time;
            if (f.Length == 8 &&
                DateTime.TryParseExact(f[1] + f[2] + f[3] + f[5] + f[6] + f[7], "yyyyMMddHHmmss",
                                       CultureInfo.InvariantCulture, DateTimeStyles.None, out time) &&
                f[4] == ((int)time.DayOfWeek + 1).ToString())
            {
                return "OK";
            }
            return "ER";
        }
    }
}
