/*
 * Detects whether another Windows account on this machine is already running the program, using a
 * named pipe as the marker. Check connects as a client and reads one line holding the serving
 * user's name. If no server answers within 100 ms, this process starts a background server that
 * sends its own user name on every connection, so later instances find it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;

namespace SolsaTia.Licensing
{
  public static class MultiUser
  {
    private const string _namedPipe = "SolviVel";

    public static string Check()
    {
      try
      {
        using (var client = new NamedPipeClientStream(_namedPipe))
        {
          client.Connect(100);
          var user = new StreamReader(client).ReadLine();
          // A name equal to the current user counts as no conflict, so a second instance for the
          // same account gets null.
          return user == Environment.UserName ? null : user;
        }
      }
      catch (TimeoutException)
      {
        Server();
        return null;
      }
      catch (Exception e)
      {
        Trace.TraceError("Multiuser check exception: " + e.Message);
        return null;
      }
    }

    private static void Server()
    {
      Task.Factory.StartNew(() =>
      {
        var pipeServer = new NamedPipeServerStream(_namedPipe, PipeDirection.InOut, -1, PipeTransmissionMode.Byte, PipeOptions.None, 0, 0, null, HandleInheritability.None, PipeAccessRights.ChangePermissions);
        var pipeSec = pipeServer.GetAccessControl();
        // Authenticated users get read and write access so clients from other accounts can
        // connect; the current owner gets full control.
        var pipeSecAllow = new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow);
        var user = WindowsIdentity.GetCurrent();
        if (user == null || user.Owner == null) return;
        var pipeSecOwner = new PipeAccessRule(user.Owner, PipeAccessRights.FullControl, AccessControlType.Allow);
        pipeSec.AddAccessRule(pipeSecAllow);
        pipeSec.AddAccessRule(pipeSecOwner);
        pipeServer.SetAccessControl(pipeSec);

        while (true)
        {
          pipeServer.WaitForConnection();
          var writer = new StreamWriter(pipeServer);
          writer.WriteLine(Environment.UserName);
          writer.Flush();
          pipeServer.Disconnect();
        }
      });
    }
  }
}
