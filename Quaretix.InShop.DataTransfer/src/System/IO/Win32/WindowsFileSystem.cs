/*
 * Wraps directory, file and path operations so that each caller picks, per call, between the
 * Win32Directory, Win32File and Win32Path classes (when AllowLongPathNames is true) and the
 * standard System.IO classes. For the standard branch, recursive directory deletion is done by
 * hand: it moves the process current directory out of the target, clears file attributes and
 * retries a failed delete once. Failures are turned into one-line text by flattening the
 * inner-exception chain, its Data entries and a stack trace. That stack trace can be shortened by
 * parsing it into frames and collapsing runs of System.* frames. A separate deep search looks for
 * a string anywhere in an exception tree.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace System.IO.Win32
{
	/// <summary>
	/// Every public file-system method here forwards to Win32Directory when AllowLongPathNames is
	/// true and to System.IO.Directory otherwise. The class also holds the exception formatting and
	/// stack-trace parsing helpers used when reporting delete failures.
	/// </summary>
	public class DirectoryFunctions
	{
		public static bool Exists(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.Exists(Path);
			else return Directory.Exists(Path);
		}

		public static void CreateDirectory(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) Win32Directory.CreateDirectory(Path);
			else Directory.CreateDirectory(Path);
		}

		public static string[] GetFileSystemEntries(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetFileSystemEntries(Path);
			else return Directory.GetFileSystemEntries(Path);
		}
		
		public static string[] GetDirectories(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetDirectories(Path);
			else return Directory.GetDirectories(Path);
		}
	
		public static string[] GetDirectories(string Path, string SearchPattern, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetDirectories(Path, SearchPattern);
			else return Directory.GetDirectories(Path, SearchPattern);
		}

		public static string[] GetDirectories(string Path, string SearchPattern, SearchOption SearchOption, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetDirectories(Path, SearchPattern, SearchOption);
			else return Directory.GetDirectories(Path, SearchPattern, SearchOption);
		}

		public static string[] GetFiles(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetFiles(Path);
			else return Directory.GetFiles(Path);
		}

		public static string[] GetFiles(string Path, string SearchPattern, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetFiles(Path, SearchPattern);
			else return Directory.GetFiles(Path, SearchPattern);
		}

		public static string[] GetFiles(string Path, string SearchPattern, SearchOption SearchOption, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetFiles(Path, SearchPattern, SearchOption);
			else return Directory.GetFiles(Path, SearchPattern, SearchOption);
		}
		
		public static void Delete(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) Win32Directory.Delete(Path);
			else Directory.Delete(Path);
		}

		/// <summary>
		/// On the standard branch a recursive delete goes through DeleteDirectoryRecursively rather
		/// than Directory.Delete(Path, true). Any failure, from either branch, gets the three
		/// arguments added to its Data and is rethrown as a plain Exception. The message of that
		/// Exception is the formatted chain: outermost first, Data included, stack traces
		/// unshortened.
		/// </summary>
		public static void Delete(string Path, bool Recursive, bool AllowLongPathNames)
		{
			try
			{
				if (AllowLongPathNames) Win32Directory.Delete(Path, Recursive);
				else
				{
					if (Recursive) DeleteDirectoryRecursively(Path);
					else Directory.Delete(Path, false);
				}
			}
			catch (Exception E)
			{
				E.Data["Path"] = Path;
				E.Data["Recursive"] = Recursive;
				E.Data["AllowLongPathNames"] = AllowLongPathNames;
				throw new Exception(ExceptionsToString(E, false, true, false));
			}
		}

		/// <summary>
		/// Both this path and the current directory are made absolute first, so that the prefix
		/// test in IsSubdirectory compares like with like. If the process is sitting inside the
		/// directory being removed, it is moved to the parent first, because Windows will not
		/// delete a directory that is a process's current directory. A DirectoryNotFoundException
		/// from that check is ignored. Any IOException from the deletion is tagged with the full
		/// path and rethrown with its original stack.
		/// </summary>
		public static void DeleteDirectoryRecursively(string Path)
		{
			if (Path == null) throw new ArgumentNullException("Path");

			Path = System.IO.Path.GetFullPath(Path);
			string CurrentDir = System.IO.Path.GetFullPath(Directory.GetCurrentDirectory());

			try
			{
				try
				{
					// Example: current directory C:\Data\In\Sub and Path C:\Data\In compare as
					// "c:\data\in\sub" against "c:\data\in", which gives true. The current
					// directory then becomes C:\Data.
					if (IsSubdirectory(CurrentDir, Path))
					{
						Directory.SetCurrentDirectory(System.IO.Path.Combine(Path, ".."));
					}
				}
				catch (DirectoryNotFoundException)
				{
				}
		
				DeleteDirectoryRecursivelyInternal(Path);
			}
			catch (IOException E)
			{
				E.Data["Path"] = Path;
				throw;
			}
		}

		/// <summary>
		/// Files and subdirectories are listed before anything is deleted. Files go first, then
		/// subdirectories depth first, then the directory itself, which must be empty by then for
		/// the non-recursive Directory.Delete. A DirectoryNotFoundException anywhere in this call
		/// is swallowed, so a directory that disappears meanwhile counts as deleted.
		/// </summary>
		public static void DeleteDirectoryRecursivelyInternal(string Path)
		{
			try
			{
				string[] Files = Directory.GetFiles(Path);
				string[] Directories = Directory.GetDirectories(Path);

				foreach (string File in Files)
				{
					try
					{
						// Attributes are reset to Normal because File.Delete refuses read-only
						// files.
						System.IO.File.SetAttributes(File, FileAttributes.Normal);
						try
						{
							// A file that is already gone is skipped. Any other IOException, such
							// as a file briefly held open elsewhere, gets exactly one retry after
							// 100 ms. A second failure propagates. The FileNotFoundException catch
							// must come before the IOException catch, since FileNotFoundException
							// derives from IOException.
							System.IO.File.Delete(File);
						}
						catch (FileNotFoundException)
						{
						}
						catch (IOException)
						{
							System.Threading.Thread.Sleep(100);
							System.IO.File.Delete(File);
						}
					}
					catch (IOException E)
					{
						// The failing file name and the file count are recorded in Data so that
						// the formatted message shows which entry stopped the delete.
						E.Data["Files.Length"] = Files == null ? "NULL" : Files.Length.ToString();
						E.Data["File"] = File;
						throw;
					}
				}

				foreach (string Dir in Directories)
				{
					// Reparse points, such as junctions and symbolic links, are removed as entries
					// with a non-recursive delete. This keeps the recursion from descending into,
					// and emptying, the directory they point to.
					if ((System.IO.File.GetAttributes(Dir) & FileAttributes.ReparsePoint) != 0) Directory.Delete(Dir, false);
					else DeleteDirectoryRecursivelyInternal(Dir);
				}

				try
				{
					try
					{
						// This uses the same pattern as for files: already missing is fine, and
						// other IOExceptions get one retry after 100 ms. If the retry fails, the
						// directory path is added to Data.
						Directory.Delete(Path, false);
					}
					catch (DirectoryNotFoundException)
					{
					}
					catch (IOException)
					{
						System.Threading.Thread.Sleep(100);
						Directory.Delete(Path, false);
					}
				}
				catch (IOException E)
				{
					E.Data["Dir"] = Path;
					throw;
				}
			}
			catch (DirectoryNotFoundException)
			{
			}
		}

		/// <summary>
		/// True when SubDir equals Dir or starts with it. Both paths are made absolute, a single
		/// trailing separator is stripped, and both are lower-cased, so the comparison ignores case
		/// as Windows paths do.
		/// </summary>
		private static bool IsSubdirectory(string SubDir, string Dir)
		{
			SubDir = Path.GetFullPath(SubDir);
			Dir = Path.GetFullPath(Dir);

			if ((SubDir[SubDir.Length-1] == Path.DirectorySeparatorChar) || (SubDir[SubDir.Length-1] == Path.AltDirectorySeparatorChar)) SubDir = SubDir.Substring(0, SubDir.Length - 1);
			if ((Dir[Dir.Length - 1] == Path.DirectorySeparatorChar) || (Dir[Dir.Length - 1] == Path.AltDirectorySeparatorChar)) Dir = Dir.Substring(0, Dir.Length - 1);

			SubDir = SubDir.ToLower();
			Dir = Dir.ToLower();

			return SubDir.StartsWith(Dir);
		}

		/// <summary>
		/// The shared list records every exception written, so that the same exception object is
		/// not formatted twice. This covers exceptions reached through both the inner chain and
		/// Data values.
		/// </summary>
		public static string ExceptionsToString(Exception E, bool ReverseExceptionOrder, bool IncludeData, bool ShortenStackTrace)
		{
			System.Text.StringBuilder Result = new System.Text.StringBuilder();
			List<Exception> ProcessedExceptionsList = new List<Exception>();

			ExceptionsToString(E, ReverseExceptionOrder, IncludeData, ShortenStackTrace, Result, ProcessedExceptionsList);
			return Result.ToString();
		}

		/// <summary>
		/// The chain is collected outer to inner and optionally reversed. Example: A wrapping B
		/// wrapping C gives "A:… . INNER1:B:… . INNER2:C:…". Reversed, it gives "C:… . OUTER1:B:… .
		/// OUTER2:A:…". If an exception object turns up a second time, ExceptionToString throws
		/// "Circular exception references.".
		/// </summary>
		private static void ExceptionsToString(Exception E, bool ReverseExceptionOrder, bool IncludeData, bool ShortenStackTrace, System.Text.StringBuilder Result, List<Exception> ProcessedExceptionsList)
		{
			List<Exception> ExceptionList = new List<Exception>();
			for (Exception CurrentE = E; CurrentE != null; CurrentE = CurrentE.InnerException)
			{
				ExceptionList.Add(CurrentE);
			}
			if (ReverseExceptionOrder) ExceptionList.Reverse();

			for (int i = 0; i < ExceptionList.Count; i++)
			{
				if (i > 0)
				{
					if (ReverseExceptionOrder) Result.Append(". OUTER");
					else Result.Append(". INNER");

					Result.Append(i);
					Result.Append(":");
				}
				ExceptionToString(ExceptionList[i], IncludeData, ShortenStackTrace, Result, ProcessedExceptionsList);
			}
		}

		/// <summary>
		/// A null list turns off the repeat check. Only E and its Data are written, not its inner
		/// exceptions.
		/// </summary>
		public static string ExceptionToString(Exception E, bool IncludeData, bool ShortenStackTrace)
		{
			System.Text.StringBuilder Result = new System.Text.StringBuilder();
			ExceptionToString(E, IncludeData, ShortenStackTrace, Result, null);
			return Result.ToString();
		}

		/// <summary>
		/// Output shape: "TypeName:Message", then ", Status:…" for WebException, then
		/// ",Data={key=value,…}", then the stack trace appended with no separator.
		/// </summary>
		private static void ExceptionToString(Exception E, bool IncludeData, bool ShortenStackTrace, System.Text.StringBuilder Result, List<Exception> ProcessedExceptionsList)
		{
			if (E == null)
			{
				Result.Append("NULL");
				return;
			}

			if (ProcessedExceptionsList != null)
			{
				if (ProcessedExceptionsList.Contains(E)) throw new Exception("Circular exception references.");
				ProcessedExceptionsList.Add(E);
			}

			Result.Append(E.GetType().Name);
			Result.Append(":");

			// The default message "Exception of type '…' was thrown." is left out because it only
			// repeats the type name. Both the start and the end must match for it to be dropped.
			if (!E.Message.StartsWith("Exception of type") || !E.Message.EndsWith("was thrown.")) Result.Append(E.Message);

			if (E is System.Net.WebException)
			{
				Result.Append(", Status:");
				Result.Append(((System.Net.WebException)E).Status);
			}

			if (IncludeData)
			{
				if (E.Data != null)
				{
					if (E.Data.Count > 0)
					{
						string Key;
						bool FirstItemPrinted = true;
						// Only string keys are printed, and keys starting with "HelpLink." are
						// skipped. FirstItemPrinted stays true until the first entry opens "{", so
						// "}" is written only when something was printed. Example: Data
						// {Path=C:\x, Recursive=true} gives ",Data={Path=C:\x,Recursive=True}".
						foreach (object OriKey in E.Data.Keys)
						{
							Key = OriKey as string;
							if (Key != null)
							{
								if (!Key.StartsWith("HelpLink."))
								{
									if (FirstItemPrinted)
									{
										Result.Append(",Data={");
										FirstItemPrinted = false;
									}
									else Result.Append(',');

									Result.Append(Key);
									Result.Append('=');

									// A null value leaves "key=" with nothing after it. An
									// Exception value is formatted inline without its inner chain.
									// An object[] shows at most 4 items.
									if (E.Data[OriKey] != null)
									{
										if (E.Data[OriKey] is Exception)
										{
											ExceptionToString((Exception)E.Data[OriKey], IncludeData, ShortenStackTrace, Result, ProcessedExceptionsList);
										}
										else if (E.Data[OriKey] is object[])
										{
											ArrayToString((object[])E.Data[OriKey], 4, Result);
										}
										else
										{
											if (E.Data[OriKey] != null) Result.Append(E.Data[OriKey].ToString());
										}
									}
								}
							}
						}

						if (!FirstItemPrinted) Result.Append('}');
					}
				}
			}

			// The shortened form depends on parsing the trace text. Any parse error falls back to
			// the raw trace, so a trace in an unexpected layout still appears. A null trace, as on
			// an exception that was never thrown, adds nothing.
			if (ShortenStackTrace)
			{
				try 
				{
					Result.Append(DoShortenStackTrace(E.StackTrace));
				}
				catch
				{
					Result.Append(E.StackTrace);
				}
			}
			else Result.Append(E.StackTrace);
		}

		/// <summary>
		/// A frame counts as a system frame when its full name starts with "System." but not with
		/// "System.IO.Win32", so this class's own frames stay visible. In each run of system
		/// frames, the first frame is printed and the rest are counted. The count is written as one
		/// marker before the next non-system frame, or at the end of the trace. Example: [System.A,
		/// System.B, System.C, App.D] prints A, then " at [...omitted 2 system methods...]", then
		/// D.
		/// </summary>
		private static string DoShortenStackTrace(string StackTrace)
		{
			StackTraceInfo SI = ParseStackTrace(StackTrace);

			System.Text.StringBuilder Result = new System.Text.StringBuilder();
			int? OmittedSystemMethods = null;

			bool IsSystemMethod;
			bool FirstLinePrinted = true;
			for (int i = 0; i < SI.Count; i++)
			{
				StackTraceMethodInfo MI = SI[i];

				IsSystemMethod = MI.Name.StartsWith("System.") && !MI.Name.StartsWith("System.IO.Win32");

				if (IsSystemMethod)
				{
					if (!OmittedSystemMethods.HasValue) OmittedSystemMethods = 0;
					else OmittedSystemMethods++;
				}
				// A run that ends the trace is closed here on the last frame. Example: [App.D,
				// System.A, System.B] prints D and A, then "omitted 1 system method", and B itself
				// is not printed.
				if (!IsSystemMethod || (i == SI.Count - 1 && OmittedSystemMethods > 0))
				{
					if (OmittedSystemMethods > 0)
					{
						Result.Append(" at [...omitted ");
						Result.Append(OmittedSystemMethods.Value);
						if (OmittedSystemMethods > 1) Result.Append(" system methods...]");
						else Result.Append(" system method...]");
					}
					OmittedSystemMethods = null;
				}

				// The first frame of each system run is printed in full (the counter was just
				// reset to 0, and after a flush it is null, which never equals 0). Non-system
				// frames are always printed.
				if (!IsSystemMethod || OmittedSystemMethods == 0)
				{
					if (FirstLinePrinted) FirstLinePrinted = false; //prvý riadok sa vypisuje vo funkcii ExceptionToString(...) za <nameexception>:<exceptionmessage> !!!!
					else Result.Append(" ");

					Result.Append("at ");
					// ShortName keeps only "Class.Method". Parameters are shown by name only.
					Result.Append(MI.ShortName);
					Result.Append("(");

					bool First = true;
					foreach (StackTraceMethodParamInfo PI in MI.Params)
					{
						if (First) First = false;
						else Result.Append(",");
						Result.Append(PI.Name);
					}

					Result.Append(")");

					// The file part is shown as " in Foo.cs:42" when the parser found a source
					// file.
					if (!string.IsNullOrEmpty(MI.SourceFileName))
					{
						Result.Append(" in ");
						Result.Append(MI.ShortSourceFileName);

						if (!string.IsNullOrEmpty(MI.SourceLineNumber))
						{
							Result.Append(":");
							Result.Append(MI.SourceLineNumber);
						}
					}
				}
			}

			return Result.ToString();
		}

		/// <summary>
		/// Holds the frames in the order they appear in the trace text.
		/// </summary>
		private class StackTraceInfo : List<StackTraceMethodInfo>
		{
		}

		/// <summary>
		/// Name is the full dotted method name as written in the trace. The line number is kept as
		/// text, exactly as it was tokenised.
		/// </summary>
		private struct StackTraceMethodInfo
		{
			public string Name;
			public StackTraceMethodParamInfo[] Params;

			public string SourceFileName;
			public string SourceLineNumber;

			/// <summary>
			/// Example: "System.IO.File.Delete" becomes "File.Delete".
			/// </summary>
			public string ShortName
			{
				get
				{
					return GetTextAfterSemifinalDot(Name);
				}
			}

			/// <summary>
			/// Only paths ending in ".cs" are cut to the file name, so "C:\src\App\Foo.cs" becomes
			/// "Foo.cs". Any other source name is returned unchanged.
			/// </summary>
			public string ShortSourceFileName
			{
				get
				{
					if (SourceFileName != null && SourceFileName.EndsWith(".cs")) return GetTextAfterFinalBackslash(SourceFileName);
					else return SourceFileName;
				}
			}

			/// <summary>
			/// Keeps the text after the second-to-last dot. A name with a single dot, or none, is
			/// returned whole.
			/// </summary>
			private static string GetTextAfterSemifinalDot(string Text)
			{
				if (Text == null) return null;

				int IndexOfLastDotInClassname;
				IndexOfLastDotInClassname = Text.LastIndexOf('.');

				if (IndexOfLastDotInClassname > 0)
				{
					int IndexOfClassnameDot;
					IndexOfClassnameDot = Text.LastIndexOf('.', IndexOfLastDotInClassname - 1);

					if (IndexOfClassnameDot >= 0) return Text.Substring(IndexOfClassnameDot + 1);
					return Text;
				}
				return Text;
			}

			/// <summary>
			/// Splits on backslash only. A name that starts with its only backslash, or ends with
			/// one, is returned unchanged.
			/// </summary>
			private static string GetTextAfterFinalBackslash(string Text)
			{
				if (Text == null) return null;

				int IndexOfLastSlash;
				IndexOfLastSlash = Text.LastIndexOf('\\');

				if (IndexOfLastSlash > 0)
				{
					if (IndexOfLastSlash < Text.Length - 1) return Text.Substring(IndexOfLastSlash + 1);
				}

				return Text;
			}
		}

		private struct StackTraceMethodParamInfo
		{
			public string Type;
			public string Name;
		}


		/// <summary>
		/// Splits trace text into tokens with a one-token lookahead. A token is either one of "(",
		/// ")", ",", ":" on its own, or a run of other characters ending at whitespace or one of
		/// those marks. Mode only changes how colons end a run.
		/// </summary>
		private class StackTraceReader
		{
			public enum ModeEnum
			{
				Method,
				FileName
			}


			private string _StackTrace;
			private int _Pos = 0;

			/// <summary>
			/// A peeked token has already been cut in the Mode that was active when it was peeked.
			/// Changing Mode afterwards affects only the tokens after it.
			/// </summary>
			private string _PeekedToken = null;

			private string _CurrentToken = null;
			public ModeEnum Mode = ModeEnum.Method;

			public StackTraceReader(string StackTrace)
			{
				_StackTrace = StackTrace;
			}

			public string CurrentToken
			{
				get
				{
					return _CurrentToken;
				}
			}

			public string PeekToken()
			{
				if (_PeekedToken != null) return _PeekedToken;

				_PeekedToken = ReadTokenInternal();
				return _PeekedToken;
			}

			public string ReadToken()
			{
				if (_PeekedToken != null)
				{
					_CurrentToken = _PeekedToken;
					_PeekedToken = null;
				}
				else _CurrentToken = ReadTokenInternal();
				
				return _CurrentToken;
			}

			private string ReadTokenInternal()
			{
				if (_Pos >= _StackTrace.Length) return null;

				while ((_Pos < _StackTrace.Length) && ((_StackTrace[_Pos] == ' ') || (_StackTrace[_Pos] == '\t') || (_StackTrace[_Pos] == '\n') || (_StackTrace[_Pos] == '\r')))
				{
					_Pos++;
				}

				// When a token starts with one of these marks, that mark is the whole token.
				if ((_StackTrace[_Pos] == '(') || (_StackTrace[_Pos] == ')') || (_StackTrace[_Pos] == ',') || (_StackTrace[_Pos] == ':'))
				{
					return _StackTrace[_Pos++].ToString();
				}
				else
				{
					int BeginPos = _Pos;
					int ColonCount = 0;
					while (_Pos < _StackTrace.Length)
					{
						if (_StackTrace[_Pos] == ':')
						{
							if (Mode == ModeEnum.Method)
							{
								break;
							}
							else if (Mode == ModeEnum.FileName)
							{
								ColonCount++;
								if (ColonCount > 1)
								{
									break;
								}
								if (_Pos - BeginPos == 5)
								{
									if (_StackTrace.Substring(BeginPos, 4) != "\\\\?\\")
									{
										break;
									}
								}
								if (_Pos - BeginPos != 1)
								{
									break;
								}
							}
						}

						if ((_StackTrace[_Pos] == '(') || (_StackTrace[_Pos] == ')') || (_StackTrace[_Pos] == ','))
						{
							break;
						}

						if ((_StackTrace[_Pos] == ' ') || (_StackTrace[_Pos] == '\t') || (_StackTrace[_Pos] == '\n') || (_StackTrace[_Pos] == '\r'))
						{
							break;
						}

						_Pos++;
					}

					if (BeginPos == _Pos) return null;
					else return _StackTrace.Substring(BeginPos, _Pos - BeginPos);
				}
			}

			/// <summary>
			/// Reads one frame of the form "at Name(Type name, …) in File:line N". It returns null
			/// at the end of the text and throws on any other layout, which DoShortenStackTrace
			/// turns into a raw-trace fallback. "v" is accepted as an alternate keyword for both
			/// "at" and "in".
			/// </summary>
			public StackTraceMethodInfo? ReadMethod()
			{
				if (PeekToken() == null) return null;

				ReadToken();
				// Mode is reset to Method on every frame, because the previous frame may have left
				// it in FileName mode.
				if ((CurrentToken == "at") || (CurrentToken == "v") || (CurrentToken == "")) //Novší .NETFramework v refs path blbne
					Mode = ModeEnum.Method;
				else throw new Exception("StackTraceParser expected token 'at' or 'v'.");

				StackTraceMethodInfo MI;
				MI = new StackTraceMethodInfo();

				MI.Name = ReadToken();
				if (MI.Name == null) throw new Exception("StackTraceParser expected MethodName, but EOF was found.");

				List<StackTraceMethodParamInfo> ParamsList = new List<StackTraceMethodParamInfo>();

				if (ReadToken() != "(") throw new Exception("StackTraceParser expected token '('.");

				//ParamList
				while ((PeekToken() != ")") && (PeekToken() != null))
				{
					if (ParamsList.Count > 0)
					{
						if (ReadToken() != ",") throw new Exception("StackTraceParser expected token ')' or ','.");
					}

					StackTraceMethodParamInfo PI;
					PI = new StackTraceMethodParamInfo();

					PI.Type = ReadToken();
					// When the next token is already "," the parameter has just one token, which
					// is then used as both type and name.
					if (PeekToken() == ",")
					{
						PI.Name = PI.Type; //Console.WriteLine test... wtf? Tam chýbajú typy.
					}
					else
					{
						PI.Name = ReadToken();
					}
					ParamsList.Add(PI);
				}

				if (PeekToken() == null)
				{
					if (PeekToken() == null) throw new Exception("StackTraceParser expected ')' or ',', but EOF was found.");
				}

				if (ReadToken() != ")") throw new Exception("StackTraceParser expected ')'.");

				MI.Params = ParamsList.ToArray();

				//FileName
				if ((PeekToken() == "in") || (PeekToken() == "v"))
				{
					// FileName mode must be set before the file name token is read, so that the
					// drive colon in "C:\…" stays part of it. The "in" or "v" keyword itself was
					// peeked earlier in Method mode.
					Mode = ModeEnum.FileName;

					ReadToken();
					MI.SourceFileName = ReadToken();

					if (PeekToken() == ":")
					{
						ReadToken();
						if (ReadToken() != "line") throw new Exception("StackTraceParser expected token 'line'.");
						MI.SourceLineNumber = ReadToken();
					}
				}

				return MI;
			}
		}

		/// <summary>
		/// A null or empty trace gives an empty list. Otherwise frames are read until ReadMethod
		/// reports the end of the text.
		/// </summary>
		private static StackTraceInfo ParseStackTrace(string StackTrace)
		{
			StackTraceInfo Result = new StackTraceInfo();

			if (string.IsNullOrEmpty(StackTrace)) return Result;

			StackTraceReader Reader = new StackTraceReader(StackTrace);

			StackTraceMethodInfo? MI;

			while ((MI = Reader.ReadMethod()) != null)
			{
				Result.Add(MI.Value);
			}

			return Result;
		}

		/// <summary>
		/// Writes "(Length){item,…}", with null items shown as "NULL" and ",..." added when items
		/// were cut off. Example: six items with MaxItems 4 give "(6){1,2,3,4,...}". The only
		/// caller here passes 4.
		/// </summary>
		private static void ArrayToString(object[] A, int? MaxItems, System.Text.StringBuilder Result)
		{
			int ItemCountToGenerate = MaxItems == null ? int.MaxValue : MaxItems.Value;
			if ((A.Length < MaxItems) && (MaxItems != null)) ItemCountToGenerate = A.Length;

			Result.Append('(');
			Result.Append(A.Length);
			Result.Append(')');

			Result.Append('{');
			for (int i = 0; i < ItemCountToGenerate; i++)
			{
				if (i > 0) Result.Append(',');
				Result.Append((A[i] ?? "NULL").ToString());
			}

			if (A.Length > ItemCountToGenerate)
			{
				Result.Append(",...");
			}

			Result.Append('}');
		}

		/// <summary>
		/// Returns true when the string occurs in any selected part of E, in its Data keys or
		/// values, in exceptions held as Data keys or values, or in inner exceptions. The search
		/// goes down at most MaxDepth levels, and a null MaxDepth means no limit. A null E gives
		/// false, and an empty search string throws.
		/// </summary>
		public static bool ExceptionDeepSearch(Exception E, string StringToSearchFor, bool IncludeFullName, bool IncludeMessage, bool IncludeSource, bool IncludeStackTrace, bool IncludeData, bool IgnoreCase, int? MaxDepth)
		{
			if (E == null) return false;

			if (string.IsNullOrEmpty(StringToSearchFor)) throw new ArgumentException("Argument can't be empty.", "StringToSearchFor");
			return ExceptionDeepSearch(E, StringToSearchFor, IncludeFullName, IncludeMessage, IncludeSource, IncludeStackTrace, IncludeData, IgnoreCase, MaxDepth == null ? int.MaxValue : MaxDepth.Value, new List<Exception>());
		}

		private static bool ExceptionDeepSearch(Exception E, string StringToSearchFor, bool IncludeFullName, bool IncludeMessage, bool IncludeSource, bool IncludeStackTrace, bool IncludeData, bool IgnoreCase, int MaxDepth, List<Exception> ProcessedExceptionsList)
		{
			// Depth counts down with each step into a nested exception. Example: MaxDepth 1
			// searches only E, because every nested call receives 0 and returns false at once.
			if (MaxDepth <= 0) return false;

			if (ProcessedExceptionsList != null)
			{
				// An exception object met a second time throws, which also stops a tree that
				// refers back to itself.
				if (ProcessedExceptionsList.Contains(E)) throw new Exception("Circular exception references.");
				ProcessedExceptionsList.Add(E);
			}

			if (IncludeFullName)
			{
				if (IsSubstring(StringToSearchFor, E.GetType().FullName, IgnoreCase)) return true;
			}

			if (IncludeMessage)
			{
				if (IsSubstring(StringToSearchFor, E.Message, IgnoreCase)) return true;
			}

			if (IncludeSource)
			{
				if (IsSubstring(StringToSearchFor, E.Source, IgnoreCase)) return true;
			}

			if (IncludeStackTrace)
			{
				if (IsSubstring(StringToSearchFor, E.StackTrace, IgnoreCase)) return true;
			}

			if (IncludeData)
			{
				if (E.Data != null)
				{
					foreach (object Key in E.Data.Keys)
					{
						if (Key != null)
						{
							// Keys and values are matched by their ToString text. When they are
							// exceptions, they are also searched in full one level deeper.
							if (IsSubstring(StringToSearchFor, Key.ToString(), IgnoreCase)) return true;

							if (Key is Exception)
							{
								if (ExceptionDeepSearch((Exception)Key, StringToSearchFor, IncludeFullName, IncludeMessage, IncludeSource, IncludeStackTrace, IncludeData, IgnoreCase, MaxDepth - 1, ProcessedExceptionsList)) return true;
							}
						}

						object Value = E.Data[Key];
						if (Value != null)
						{
							if (IsSubstring(StringToSearchFor, Value.ToString(), IgnoreCase)) return true;

							if (Value is Exception)
							{
								if (ExceptionDeepSearch((Exception)Value, StringToSearchFor, IncludeFullName, IncludeMessage, IncludeSource, IncludeStackTrace, IncludeData, IgnoreCase, MaxDepth - 1, ProcessedExceptionsList)) return true;
							}
						}
					}
				}
			}

			if (E.InnerException != null)
			{
				if (ExceptionDeepSearch(E.InnerException, StringToSearchFor, IncludeFullName, IncludeMessage, IncludeSource, IncludeStackTrace, IncludeData, IgnoreCase, MaxDepth - 1, ProcessedExceptionsList)) return true;
			}

			return false;
		}

		/// <summary>
		/// A null WholeString, such as a missing Source or StackTrace, counts as no match. With
		/// IgnoreCase both strings are upper-cased before the containment test.
		/// </summary>
		private static bool IsSubstring(string Substring, string WholeString, bool IgnoreCase)
		{
			if (WholeString == null) return false;

			if (IgnoreCase)
			{
				return WholeString.ToUpper().Contains(Substring.ToUpper());
			}
			else return WholeString.Contains(Substring);
		}

		public static string GetCurrentDirectory(bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Directory.GetCurrentDirectory();
			else return Directory.GetCurrentDirectory();
		}

		public static void SetCurrentDirectory(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) Win32Directory.SetCurrentDirectory(Path);
			else Directory.SetCurrentDirectory(Path);
		}
	}

	/// <summary>
	/// Every member here forwards to Win32File when AllowLongPathNames is true and to
	/// System.IO.File otherwise.
	/// </summary>
	public class FileFunctions
	{
		/// <summary>
		/// Returns false with the cause in PathError instead of throwing. On the long-path branch,
		/// text containing "http:" or "https:" is rejected first, and any exception from
		/// Win32Directory.IsValidPath becomes PathError. On the standard branch, constructing a
		/// FileInfo checks the path text without opening the file. Only the four listed exception
		/// types are caught there, so any other type propagates.
		/// </summary>
		public static bool IsValidPath(string Path, bool AllowLongPathNames, out Exception PathError)
		{
			if (AllowLongPathNames)
			{
				if (Path.Contains("http:") || Path.Contains("https:"))
				{
					PathError = new ArgumentException("Path is URL, not valid file path: " + Path);
					return false;
				}
				else
				{
					try
					{
						return Win32Directory.IsValidPath(Path, out PathError);
					}
					catch (Exception E)
					{
						PathError = E;
						return false;
					}
				}
			}
			else 
			{
				try
				{
					FileInfo fi = new System.IO.FileInfo(Path);
				}
				catch (PathTooLongException E)
				{
					PathError = E;
					return false;
				}
				catch (NotSupportedException E)
				{
					PathError = E;
					return false;
				}
				catch (System.ArgumentNullException E)
				{
					PathError = E;
					return false;
				}
				catch (System.ArgumentException E)
				{
					PathError = E;
					return false;
				}

				PathError = null;
				return true;
			}
		}
		public static FileStream Open(string filepath,FileMode mode, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.Open(filepath, mode);
			else return File.Open(filepath, mode);
		}

		public static FileStream Open(string filepath,FileMode mode, FileAccess access, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.Open(filepath, mode, access);
			else return File.Open(filepath, mode, access);
		}

		public static FileStream Open(string FilePath, FileMode Mode, FileAccess Access, FileShare Share, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.Open(FilePath, Mode, Access, Share);
			else return File.Open(FilePath, Mode, Access, Share);
		}

		public static FileStream OpenRead(string filepath, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.OpenRead(filepath);
			else return File.OpenRead(filepath);
		}

		public static FileStream OpenWrite(string filepath, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.OpenWrite(filepath);
			else return File.OpenWrite(filepath);
		}

		public static FileStream Create(string filepath, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.Create(filepath);
			else return File.Create(filepath);
		}
		/// <summary>
		/// buffersize reaches only File.Create. The Win32File branch calls its one-argument
		/// overload.
		/// </summary>
		public static FileStream Create(string filepath, int buffersize, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.Create(filepath);
			else return File.Create(filepath, buffersize);
		}

		public static bool Exists(string FileName, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.Exists(FileName);
			else return File.Exists(FileName);
		}

		public static void Copy(string SourceFileName, string DestFileName, bool Overwrite, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) Win32File.Copy(SourceFileName, DestFileName, Overwrite);
			else File.Copy(SourceFileName, DestFileName, Overwrite);
		}

		public static void Delete(string FileName, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) Win32File.Delete(FileName);
			else File.Delete(FileName);
		}

		public static string ReadAllText(string path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.ReadAllText(path);
			else return File.ReadAllText(path);
		}
		public static string ReadAllText(string Path, System.Text.Encoding Encoding, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32File.ReadAllText(Path, Encoding);
			else return File.ReadAllText(Path, Encoding);
		}

		/// <summary>
		/// On the long-path branch the size comes from the attribute data that Win32File.Exists
		/// fills in, and a missing file raises FileNotFoundException with the path in the message.
		/// On the standard branch FileInfo.Length reads the size and raises FileNotFoundException
		/// itself for a missing file.
		/// </summary>
		public static long FileSize(string Path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames)
			{
				WIN32_FILE_ATTRIBUTE_DATA FileAttrData;
				if (Win32File.Exists(Path, out FileAttrData))
					return (long)FileAttrData.FileSize;
				else throw new FileNotFoundException("File not found: " + Path);
			}
			else
			{
				FileInfo FI = new FileInfo(Path);
				return FI.Length;
			}
		}
	}

	/// <summary>
	/// Every member forwards to Win32Path when AllowLongPathNames is true and to System.IO.Path
	/// otherwise.
	/// </summary>
	public static class PathFunctions
	{
		public static string GetFileName(string path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Path.GetFileName(path);
			else return Path.GetFileName(path);
		}
		public static string Combine(string path1, string path2, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Path.Combine(path1, path2);
			else return Path.Combine(path1, path2);
		}
		public static bool IsPathRooted(string path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Path.IsPathRooted(path);
			else return Path.IsPathRooted(path);
		}
		public static string GetDirectoryName(string path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Path.GetDirectoryName(path);
			else return Path.GetDirectoryName(path);
		}

		public static string GetFileNameWithoutExtension(string path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Path.GetFileNameWithoutExtension(path);
			else return Path.GetFileNameWithoutExtension(path);
		}
		public static string GetExtension(string path, bool AllowLongPathNames)
		{
			if (AllowLongPathNames) return Win32Path.GetExtension(path);
			else return Path.GetExtension(path);
		}
	}
}
