using System.IO;
using System.Text;
using System.Threading;
using System.IO.MemoryMappedFiles;



namespace QualeRo
{
	internal class MemoryMapInstance
	{
		/// <summary>
		/// Static, so every instance shares one stop signal, and once set it stays set.
		/// </summary>
		private static ManualResetEvent evt = new ManualResetEvent(false);

		/// <summary>
		/// Other processes open the map by this name to read the pipe name.
		/// </summary>
		private const string MAP_NAME = "GC_NP_uqb1idvly03";
		private string pipeName;



		// Done on startup only, so no lock protection...
		public MemoryMapInstance(string pipeName)
		{
			this.pipeName = pipeName;
		}



		public void Start()
		{
			// While this does spin up a new thread, doesn't really put the thread to
			// work because this thread sits waiting for the stop signal...
			ThreadPool.QueueUserWorkItem(StartInstance);
		}



		public void Stop()
		{
			evt.Set();
		}



		private void StartInstance(object stateInfo)
		{
			// CreateNew throws if a map with this name already exists, so only one instance can
			// publish.
			using(var memoryMemoryMappedFile = MemoryMappedFile.CreateNew(MAP_NAME, 1024))
			{
				// Make sure the memory map is there...
				this.WritePipeInfoToMemoryMappedFile(memoryMemoryMappedFile);

				// Keep the memory map alive until stopped...
				WaitForStop();
			}
		}



		private static void WaitForStop()
		{
			do
			{
				// Do nothing while waiting...
			} while (!evt.WaitOne(300));
		}



		private void WritePipeInfoToMemoryMappedFile(MemoryMappedFile mmf)
		{
			using (MemoryMappedViewStream viewAccessor = mmf.CreateViewStream())
			{    
				using (BinaryWriter writer = new BinaryWriter(viewAccessor, Encoding.UTF8))
				{
					// BinaryWriter prefixes the UTF-8 string with its length, so readers must use
					// the same encoding; the map holds 1024 bytes.
					writer.Write(this.pipeName);
				}
			}
		}
	}
}
