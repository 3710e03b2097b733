/*
 * Runs an executable synchronously, by default without a shell or window. Lines from standard
 * output and standard error go into one shared buffer; Run returns it, and Results keeps it until
 * the next run.
 */
using System.Diagnostics;
using System.Text;

namespace Ixsalin.Core
{
	public class ProcessHelper : IProcessHelper
	{
		StringBuilder builder;

		public ProcessHelper()
		{
			builder = new StringBuilder();

			UseShellExcecute = false;
			CreateNoWindow = true;
		}

		public string Run(string file)
		{
			return Run(file, string.Empty);
		}

		public string Run(string file, string args)
		{
			// Clearing here discards the previous run, so one instance should run one process at a
			// time.
			builder.Length = 0;

			var ps = new Process
			{
				StartInfo =
				{
					FileName = file,
					Arguments = args,
					UseShellExecute = UseShellExcecute,
					RedirectStandardOutput = true,
					RedirectStandardError = true,
					CreateNoWindow = CreateNoWindow,
				}
			};
			
			ps.OutputDataReceived += OnOutputDataReceived;
			ps.ErrorDataReceived += OnOutputDataReceived;
			
			ps.Start();

			ps.BeginOutputReadLine();
			ps.BeginErrorReadLine();

			// With no timeout, WaitForExit also waits for the redirected asynchronous streams to
			// finish, so the builder is complete when it returns.
			ps.WaitForExit();

			return builder.ToString();
		}

		void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			// A null Data marks the end of a stream. The lock is needed because output and error
			// handlers can run on different threads.
			if (e.Data == null)
				return;
			
			lock (builder)
				builder.AppendLine(e.Data);
		}

		public string Results { get { return builder.ToString(); } }
		public bool UseShellExcecute { get; set; }
		public bool CreateNoWindow { get; set; }
	}
}
