using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
#pragma warning disable 1591
namespace AlbeNex.LR.CabinetLib
{
	/// <summary>
	/// The native half of CabIn/CabOut (the CCabIn/CCabOut classes). Cabinet files are read and
	/// written by Debian's libgcab (package libgcab-1.0-0). The memory block of a CCabIn/CCabOut
	/// holds a GCHandle to the managed state of that cabinet.
	/// Names in a cabinet use '\' between folders; gcab writes '/' as '\', and CabIn hands the
	/// names back with '/' as the separator, the way gcab itself extracts on this platform.
	/// </summary>
	internal static unsafe class CabNative
	{
		/// <summary>
		/// Size in characters of the buffer that the open callback writes the local file name to.
		/// </summary>
		public const int MaxPath = 32768;

		public delegate void ExtractOpenCallback(IntPtr pStrStoredName, int size, IntPtr pStrFileNameOut);

		public delegate int ExtractCloseCallback(IntPtr strFileName, IntPtr strStoredName);

		public delegate void ExtractErrorCallback(IntPtr strErrMsg);

		#region Memory

		public static void* New(ulong size)
		{
			IntPtr memory = Marshal.AllocHGlobal((IntPtr)(long)size);
			byte* bytes = (byte*)memory;
			for (ulong i = 0; i < size; i++)
			{
				bytes[i] = 0;
			}
			return bytes;
		}

		public static void Delete(void* memory, ulong size)
		{
			if (memory != null)
			{
				Marshal.FreeHGlobal((IntPtr)memory);
			}
		}

		#endregion

		#region State kept behind the native block

		private abstract class CabState
		{
			private IntPtr m_lastError;

			public void SetLastError(string error)
			{
				if (m_lastError != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(m_lastError);
				}
				m_lastError = Marshal.StringToHGlobalUni(error ?? string.Empty);
			}

			public char* LastError
			{
				get
				{
					if (m_lastError == IntPtr.Zero)
					{
						SetLastError(string.Empty);
					}
					return (char*)m_lastError;
				}
			}

			public virtual void Destroy()
			{
				if (m_lastError != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(m_lastError);
					m_lastError = IntPtr.Zero;
				}
			}
		}

		private sealed class CabInState : CabState
		{
			public IntPtr Cabinet;
			public IntPtr Stream;
			public readonly List<IntPtr> Files = new List<IntPtr>();
		}

		private sealed class CabOutState : CabState
		{
			public IntPtr Cabinet;
			public IntPtr Folder;
			public IntPtr Stream;
		}

		private static T Construct<T>(void* memory, T state) where T : CabState
		{
			if (memory != null)
			{
				*(IntPtr*)memory = GCHandle.ToIntPtr(GCHandle.Alloc(state));
			}
			return state;
		}

		private static T StateOf<T>(void* memory) where T : CabState
		{
			if (memory == null || *(IntPtr*)memory == IntPtr.Zero)
			{
				return null;
			}
			return (T)GCHandle.FromIntPtr(*(IntPtr*)memory).Target;
		}

		private static void Destruct<T>(void* memory) where T : CabState
		{
			T state = StateOf<T>(memory);
			if (state != null)
			{
				state.Destroy();
				GCHandle.FromIntPtr(*(IntPtr*)memory).Free();
				*(IntPtr*)memory = IntPtr.Zero;
			}
		}

		#endregion

		#region CCabIn

		public static CCabIn* ConstructCabIn(CCabIn* memory)
		{
			Construct(memory, new CabInState());
			return memory;
		}

		public static void DestructCabIn(CCabIn* cabIn)
		{
			Close(cabIn);
			Destruct<CabInState>(cabIn);
		}

		public static bool Open(CCabIn* cabIn, string cabFile)
		{
			CabInState state = StateOf<CabInState>(cabIn);
			if (state == null)
			{
				return false;
			}
			Close(cabIn);

			IntPtr file = Gio.g_file_new_for_path(Utf8(cabFile));
			try
			{
				IntPtr error;
				state.Stream = Gio.g_file_read(file, IntPtr.Zero, out error);
				if (state.Stream == IntPtr.Zero)
				{
					state.SetLastError(TakeError(error));
					return false;
				}

				state.Cabinet = Gcab.gcab_cabinet_new();
				if (Gcab.gcab_cabinet_load(state.Cabinet, state.Stream, IntPtr.Zero, out error) == 0)
				{
					state.SetLastError(TakeError(error));
					Close(cabIn);
					return false;
				}

				// The files in cabinet order: folder by folder, each folder's files in order.
				IntPtr folders = Gcab.gcab_cabinet_get_folders(state.Cabinet);
				uint nFolders = ((GPtrArray*)folders)->len;
				for (uint f = 0; f < nFolders; f++)
				{
					IntPtr list = Gcab.gcab_folder_get_files(((GPtrArray*)folders)->pdata[f]);
					for (GSList* node = (GSList*)list; node != null; node = node->next)
					{
						state.Files.Add(node->data);
					}
					Glib.g_slist_free(list);
				}
				return true;
			}
			finally
			{
				Gobject.g_object_unref(file);
			}
		}

		public static int GetNumFiles(CCabIn* cabIn)
		{
			CabInState state = StateOf<CabInState>(cabIn);
			return state == null ? 0 : state.Files.Count;
		}

		/// <summary>
		/// Extracts every file of the open cabinet. For each file, in cabinet order, open is asked
		/// for a local file name (an empty name skips the file); the file is written there and close
		/// is called, which returns a negative value to stop the extraction.
		/// </summary>
		public static bool Extract(CCabIn* cabIn, ExtractOpenCallback open, ExtractCloseCallback close, ExtractErrorCallback error)
		{
			CabInState state = StateOf<CabInState>(cabIn);
			if (state == null || state.Cabinet == IntPtr.Zero)
			{
				if (state != null)
				{
					state.SetLastError("No cabinet file is open.");
				}
				return false;
			}

			// gcab writes all files of the cabinet into a private folder in one pass, named by
			// their index; each one is then handed to the caller's file.
			string tempDir = Path.Combine(Path.GetTempPath(), "cabin-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(tempDir);
			IntPtr outName = Marshal.AllocHGlobal(MaxPath * 2);
			try
			{
				Dictionary<IntPtr, int> index = new Dictionary<IntPtr, int>();
				for (int i = 0; i < state.Files.Count; i++)
				{
					index[state.Files[i]] = i;
				}

				Gcab.FileCallback nameByIndex = (file, userData) =>
				{
					int i;
					if (!index.TryGetValue(file, out i))
					{
						return 0;
					}
					Gcab.gcab_file_set_extract_name(file, Utf8(i.ToString()));
					return 1;
				};

				IntPtr dir = Gio.g_file_new_for_path(Utf8(tempDir));
				try
				{
					IntPtr gerror;
					if (Gcab.gcab_cabinet_extract_simple(state.Cabinet, dir, nameByIndex, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out gerror) == 0)
					{
						state.SetLastError(TakeError(gerror));
						return false;
					}
				}
				finally
				{
					Gobject.g_object_unref(dir);
					GC.KeepAlive(nameByIndex);
				}

				for (int i = 0; i < state.Files.Count; i++)
				{
					string storedName = FromUtf8(Gcab.gcab_file_get_name(state.Files[i])).Replace('\\', '/');
					int size = (int)Gcab.gcab_file_get_size(state.Files[i]);

					*(long*)outName = 0;
					IntPtr pStored = Marshal.StringToHGlobalAuto(storedName);
					string fileName;
					try
					{
						open(pStored, size, outName);
						fileName = Marshal.PtrToStringAuto(outName);
					}
					finally
					{
						Marshal.FreeHGlobal(pStored);
					}

					if (string.IsNullOrEmpty(fileName))
					{
						continue;
					}

					try
					{
						File.Copy(Path.Combine(tempDir, i.ToString()), fileName, true);
					}
					catch (Exception e)
					{
						state.SetLastError(e.Message);
						IntPtr pError = Marshal.StringToHGlobalAuto(e.Message);
						try
						{
							error(pError);
						}
						finally
						{
							Marshal.FreeHGlobal(pError);
						}
						return false;
					}

					IntPtr pFile = Marshal.StringToHGlobalAuto(fileName);
					pStored = Marshal.StringToHGlobalAuto(storedName);
					int ret;
					try
					{
						ret = close(pFile, pStored);
					}
					finally
					{
						Marshal.FreeHGlobal(pFile);
						Marshal.FreeHGlobal(pStored);
					}
					if (ret < 0)
					{
						state.SetLastError("Extraction stopped after " + storedName);
						return false;
					}
				}
				return true;
			}
			finally
			{
				Marshal.FreeHGlobal(outName);
				try
				{
					Directory.Delete(tempDir, true);
				}
				catch (IOException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
			}
		}

		public static bool Close(CCabIn* cabIn)
		{
			CabInState state = StateOf<CabInState>(cabIn);
			if (state == null)
			{
				return true;
			}
			state.Files.Clear();
			if (state.Cabinet != IntPtr.Zero)
			{
				Gobject.g_object_unref(state.Cabinet);
				state.Cabinet = IntPtr.Zero;
			}
			if (state.Stream != IntPtr.Zero)
			{
				Gio.g_input_stream_close(state.Stream, IntPtr.Zero, IntPtr.Zero);
				Gobject.g_object_unref(state.Stream);
				state.Stream = IntPtr.Zero;
			}
			return true;
		}

		public static char* GetLastErrorString(CCabIn* cabIn)
		{
			CabInState state = StateOf<CabInState>(cabIn);
			return state == null ? (char*)EmptyString : state.LastError;
		}

		#endregion

		#region CCabOut

		public static CCabOut* ConstructCabOut(CCabOut* memory)
		{
			Construct(memory, new CabOutState());
			return memory;
		}

		/// <summary>
		/// Destroys the cabinet writer; a cabinet that was not closed is not written.
		/// </summary>
		public static void DestructCabOut(CCabOut* cabOut)
		{
			CabOutState state = StateOf<CabOutState>(cabOut);
			if (state != null)
			{
				Discard(state);
			}
			Destruct<CabOutState>(cabOut);
		}

		public static bool Open(CCabOut* cabOut, string cabFile)
		{
			CabOutState state = StateOf<CabOutState>(cabOut);
			if (state == null)
			{
				return false;
			}
			Discard(state);

			IntPtr file = Gio.g_file_new_for_path(Utf8(cabFile));
			try
			{
				IntPtr error;
				state.Stream = Gio.g_file_replace(file, IntPtr.Zero, 0, 0, IntPtr.Zero, out error);
				if (state.Stream == IntPtr.Zero)
				{
					state.SetLastError(TakeError(error));
					return false;
				}
			}
			finally
			{
				Gobject.g_object_unref(file);
			}

			state.Cabinet = Gcab.gcab_cabinet_new();
			state.Folder = Gcab.gcab_folder_new(Gcab.GCAB_COMPRESSION_MSZIP);
			return true;
		}

		/// <summary>
		/// Adds a copy of fileName under storedName; the file may be deleted once this returns.
		/// </summary>
		public static bool AddFile(CCabOut* cabOut, string fileName, string storedName)
		{
			CabOutState state = StateOf<CabOutState>(cabOut);
			if (state == null || state.Folder == IntPtr.Zero)
			{
				if (state != null)
				{
					state.SetLastError("No cabinet file is open.");
				}
				return false;
			}

			byte[] data;
			DateTime modified;
			try
			{
				data = File.ReadAllBytes(fileName);
				modified = File.GetLastWriteTime(fileName);
			}
			catch (Exception e)
			{
				state.SetLastError(e.Message);
				return false;
			}

			IntPtr bytes;
			fixed (byte* p = data)
			{
				bytes = Glib.g_bytes_new((IntPtr)p, (UIntPtr)data.Length);
			}
			IntPtr file = Gcab.gcab_file_new_with_bytes(Utf8(storedName), bytes);
			Glib.g_bytes_unref(bytes);

			IntPtr date = Glib.g_date_time_new_local(modified.Year, modified.Month, modified.Day,
				modified.Hour, modified.Minute, modified.Second);
			if (date != IntPtr.Zero)
			{
				Gcab.gcab_file_set_date_time(file, date);
				Glib.g_date_time_unref(date);
			}

			IntPtr error;
			bool added = Gcab.gcab_folder_add_file(state.Folder, file, 0, IntPtr.Zero, out error) != 0;
			Gobject.g_object_unref(file);
			if (!added)
			{
				state.SetLastError(TakeError(error));
			}
			return added;
		}

		/// <summary>
		/// Writes the cabinet and closes it. Closing a cabinet that is not open does nothing.
		/// </summary>
		public static bool Close(CCabOut* cabOut)
		{
			CabOutState state = StateOf<CabOutState>(cabOut);
			if (state == null || state.Stream == IntPtr.Zero)
			{
				return true;
			}

			bool ok = true;
			IntPtr error;
			if (Gcab.gcab_cabinet_add_folder(state.Cabinet, state.Folder, out error) == 0 ||
				Gcab.gcab_cabinet_write_simple(state.Cabinet, state.Stream, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out error) == 0)
			{
				state.SetLastError(TakeError(error));
				ok = false;
			}
			if (Gio.g_output_stream_close(state.Stream, IntPtr.Zero, out error) == 0 && ok)
			{
				state.SetLastError(TakeError(error));
				ok = false;
			}
			Discard(state);
			return ok;
		}

		public static char* GetLastErrorString(CCabOut* cabOut)
		{
			CabOutState state = StateOf<CabOutState>(cabOut);
			return state == null ? (char*)EmptyString : state.LastError;
		}

		private static void Discard(CabOutState state)
		{
			if (state.Folder != IntPtr.Zero)
			{
				Gobject.g_object_unref(state.Folder);
				state.Folder = IntPtr.Zero;
			}
			if (state.Cabinet != IntPtr.Zero)
			{
				Gobject.g_object_unref(state.Cabinet);
				state.Cabinet = IntPtr.Zero;
			}
			if (state.Stream != IntPtr.Zero)
			{
				IntPtr error;
				Gio.g_output_stream_close(state.Stream, IntPtr.Zero, out error);
				if (error != IntPtr.Zero)
				{
					Glib.g_error_free(error);
				}
				Gobject.g_object_unref(state.Stream);
				state.Stream = IntPtr.Zero;
			}
		}

		#endregion

		#region glib helpers

		private static readonly IntPtr EmptyString = Marshal.StringToHGlobalUni(string.Empty);

		private static byte[] Utf8(string s)
		{
			return Encoding.UTF8.GetBytes((s ?? string.Empty) + "\0");
		}

		private static string FromUtf8(IntPtr p)
		{
			if (p == IntPtr.Zero)
			{
				return string.Empty;
			}
			int length = 0;
			while (((byte*)p)[length] != 0)
			{
				length++;
			}
			return Encoding.UTF8.GetString((byte*)p, length);
		}

		/// <summary>
		/// The message of a GError, which is then freed.
		/// </summary>
		private static string TakeError(IntPtr error)
		{
			if (error == IntPtr.Zero)
			{
				return "Unknown cabinet error.";
			}
			string message = FromUtf8(((GError*)error)->message);
			Glib.g_error_free(error);
			return message;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct GError
		{
			public uint domain;
			public int code;
			public IntPtr message;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct GPtrArray
		{
			public IntPtr* pdata;
			public uint len;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct GSList
		{
			public IntPtr data;
			public GSList* next;
		}

		private static class Glib
		{
			private const string Lib = "libglib-2.0.so.0";

			[DllImport(Lib)] public static extern void g_error_free(IntPtr error);
			[DllImport(Lib)] public static extern void g_slist_free(IntPtr list);
			[DllImport(Lib)] public static extern IntPtr g_bytes_new(IntPtr data, UIntPtr size);
			[DllImport(Lib)] public static extern void g_bytes_unref(IntPtr bytes);
			[DllImport(Lib)] public static extern IntPtr g_date_time_new_local(int year, int month, int day, int hour, int minute, double seconds);
			[DllImport(Lib)] public static extern void g_date_time_unref(IntPtr datetime);
		}

		private static class Gobject
		{
			[DllImport("libgobject-2.0.so.0")] public static extern void g_object_unref(IntPtr obj);
		}

		private static class Gio
		{
			private const string Lib = "libgio-2.0.so.0";

			[DllImport(Lib)] public static extern IntPtr g_file_new_for_path(byte[] path);
			[DllImport(Lib)] public static extern IntPtr g_file_read(IntPtr file, IntPtr cancellable, out IntPtr error);
			[DllImport(Lib)] public static extern IntPtr g_file_replace(IntPtr file, IntPtr etag, int makeBackup, int flags, IntPtr cancellable, out IntPtr error);
			[DllImport(Lib)] public static extern int g_input_stream_close(IntPtr stream, IntPtr cancellable, IntPtr error);
			[DllImport(Lib)] public static extern int g_output_stream_close(IntPtr stream, IntPtr cancellable, out IntPtr error);
		}

		private static class Gcab
		{
			private const string Lib = "libgcab-1.0.so.0";

			public const int GCAB_COMPRESSION_MSZIP = 1;

			[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
			public delegate int FileCallback(IntPtr file, IntPtr userData);

			[DllImport(Lib)] public static extern IntPtr gcab_cabinet_new();
			[DllImport(Lib)] public static extern int gcab_cabinet_load(IntPtr cabinet, IntPtr stream, IntPtr cancellable, out IntPtr error);
			[DllImport(Lib)] public static extern IntPtr gcab_cabinet_get_folders(IntPtr cabinet);
			[DllImport(Lib)] public static extern int gcab_cabinet_extract_simple(IntPtr cabinet, IntPtr path, FileCallback fileCallback, IntPtr progressCallback, IntPtr userData, IntPtr cancellable, out IntPtr error);
			[DllImport(Lib)] public static extern int gcab_cabinet_add_folder(IntPtr cabinet, IntPtr folder, out IntPtr error);
			[DllImport(Lib)] public static extern int gcab_cabinet_write_simple(IntPtr cabinet, IntPtr stream, IntPtr progressCallback, IntPtr userData, IntPtr cancellable, out IntPtr error);
			[DllImport(Lib)] public static extern IntPtr gcab_folder_new(int compression);
			[DllImport(Lib)] public static extern IntPtr gcab_folder_get_files(IntPtr folder);
			[DllImport(Lib)] public static extern int gcab_folder_add_file(IntPtr folder, IntPtr file, int recurse, IntPtr cancellable, out IntPtr error);
			[DllImport(Lib)] public static extern IntPtr gcab_file_new_with_bytes(byte[] name, IntPtr bytes);
			[DllImport(Lib)] public static extern IntPtr gcab_file_get_name(IntPtr file);
			[DllImport(Lib)] public static extern uint gcab_file_get_size(IntPtr file);
			[DllImport(Lib)] public static extern void gcab_file_set_extract_name(IntPtr file, byte[] name);
			[DllImport(Lib)] public static extern void gcab_file_set_date_time(IntPtr file, IntPtr datetime);
		}

		#endregion
	}
}
