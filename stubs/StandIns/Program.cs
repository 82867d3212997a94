// Starts one stand-in server until the process is stopped:
//   StandIns.exe finance <port>         the lender's finance web service
//   StandIns.exe smtp <port> <folder>   an SMTP server keeping each message in <folder>
using System;
using System.Threading;

namespace StandIns
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            IDisposable server = args[0] == "finance" ? new FinanceService(int.Parse(args[1])) : (IDisposable)new SmtpSink(int.Parse(args[1]), args[2]);
            Console.WriteLine(args[0] + " stand-in listening on port " + args[1]);
            using (server)
                Thread.Sleep(Timeout.Infinite);
        }
    }
}
