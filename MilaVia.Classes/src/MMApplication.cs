/*
 * The program's frame: one settings holder for the whole program, kept in the user's application
 * data folder under the application's name, and a start that lets the program run once per user.
 * The first instance listens on the loopback address, on a port it keeps in the settings; a later
 * start that reaches it hands over its arguments, which the main form gets on its own thread, and
 * ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MilaVia.Dialogs;

namespace MilaVia.Classes
{
  public class MMApplication
  {
    private static string applicationName;

    private static IMMSettingsHolder settings;

    public static IMMSettingsHolder GetSettings()
    {
      if (settings == null)
      {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), applicationName ?? Application.ProductName);
        settings = new MMSettingsHolder(Path.Combine(folder, "settings.xml"));
      }
      return settings;
    }

    public static void RunOneInstanceApplication(string appName, Type mainFormType, Assembly assembly, string[] args)
    {
      applicationName = appName;
      args = Array.ConvertAll(args, Path.GetFullPath);
      if (HandToRunningInstance(appName, args))
        return;

      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      GetSettings().SetIntValue(appName, "Port", ((IPEndPoint)listener.LocalEndpoint).Port);

      MMForm mainForm = (MMForm)Activator.CreateInstance(mainFormType);
      // Shown comes after the form's own OnLoad, so the restored forms are there before the
      // arguments are added. Files handed over later are posted to this thread's context, which
      // stays when Mono recreates the form's handle.
      mainForm.Shown += delegate
      {
        mainForm.DoOnCmdLineArgs(args);
        SynchronizationContext context = SynchronizationContext.Current;
        Thread listen = new Thread(delegate() { Listen(listener, appName, context, mainForm); });
        listen.IsBackground = true;
        listen.Start();
      };
      Application.Run(mainForm);
      // Forms still open when the loop ends (Mono keeps them) are disposed now, not by finalizers after Windows Forms has shut down.
      foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
        form.Dispose();
      listener.Stop();
    }

    private static bool HandToRunningInstance(string appName, string[] args)
    {
      int port = GetSettings().GetIntValue(appName, "Port", 0);
      if (port <= 0)
        return false;
      try
      {
        using (TcpClient client = new TcpClient())
        {
          client.Connect(IPAddress.Loopback, port);
          client.ReceiveTimeout = 5000;
          StreamReader reader = new StreamReader(client.GetStream());
          if (reader.ReadLine() != appName)
            return false;
          StreamWriter writer = new StreamWriter(client.GetStream());
          foreach (string arg in args)
            writer.WriteLine(arg);
          writer.Flush();
        }
        return true;
      }
      catch (IOException)
      {
        return false;
      }
      catch (SocketException)
      {
        return false;
      }
    }

    private static void Listen(TcpListener listener, string appName, SynchronizationContext context, MMForm mainForm)
    {
      while (true)
      {
        TcpClient client;
        try { client = listener.AcceptTcpClient(); }
        catch (SocketException) { return; } // the listener was stopped when the program ended
        using (client)
          try
          {
            StreamWriter writer = new StreamWriter(client.GetStream());
            writer.WriteLine(appName);
            writer.Flush();
            StreamReader reader = new StreamReader(client.GetStream());
            System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
              files.Add(line);
            context.Post(delegate { mainForm.DoOnCmdLineArgs(files.ToArray()); }, null);
          }
          catch (IOException)
          {
          }
      }
    }
  }
}
