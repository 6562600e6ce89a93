using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

using Oracle.Determinations.Masquerade.IO;
using Oracle.Determinations.Masquerade.Lang;

namespace Oracle.Determinations.Masquerade.IO {
	/// <summary>
	/// Path name in the Java style. Constructors pass names through NormalisePath, so the rest of
	/// the class splits and joins on a literal backslash. Most queries go to the file system on
	/// every call.
	/// </summary>
	public class File : IComparable {
		public static readonly char separatorChar = Path.DirectorySeparatorChar; // \ on .net
		public static readonly string separator = separatorChar + "";

		#region Internal variables
		private readonly String filename;
		#endregion

		#region Constructors
		public File(String s) {
			this.filename = NormalisePath(s);
		}

		/// <summary>
		/// Here s is the parent and f the child. A null parent returns the child's path unchanged.
		/// An empty parent stands for the current directory.
		/// </summary>
		public File(String s, File f) {
			if (s == null) {
				this.filename = f.filename;
			}
			else {
				String parentPath = s.Length == 0 ? NormalisePath(GetUserPath()) : NormalisePath(s);
				String childPath = f.filename;
				this.filename = Resolve(parentPath, childPath);
			}
		}

		/// <summary>
		/// A null f1 returns f2's path. A null f2 throws NullReferenceException here rather than
		/// NullPointerException.
		/// </summary>
		public File(File f1, File f2) {
			if (f1 == null) {
				this.filename = f2.filename;
			}
			else {
				String p = f1.filename;
				String f = f2.filename;
				this.filename = Resolve(p, f);
			}
		}

		/// <summary>
		/// An empty parent resolves against the current directory. With C:\work current, ("",
		/// "a/b") gives C:\work\a\b.
		/// </summary>
		public File(String s1, String s2) {
			if (s1 == null) {
				this.filename = NormalisePath(s2);
			}
			else {
				String parentPath = s1.Length == 0 ? NormalisePath(GetUserPath()) : NormalisePath(s1);
				String childPath = NormalisePath(s2);
				this.filename = Resolve(parentPath, childPath);
			}
		}

		public File(File f, String s) {
			if (f == null) {
				this.filename = NormalisePath(s);
			}
			else {
				String p = f.filename;
				String childPath = NormalisePath(s);
				this.filename = Resolve(p, childPath);
			}
		}
		#endregion

		#region createTempFile
		public static File CreateTempFile(String prefix, String suffix) {
			return CreateTempFile(prefix, suffix, new File(System.IO.Path.GetTempPath()));
		}
		
		/// <summary>
		/// Returns a file with a unique name in the specified directory, using the given prefix and suffix strings to generate its name.
		/// The file itself is not created.
		/// </summary>
		/// <param name="prefix">a non-null string for the start of the filename.</param>
		/// <param name="suffix">a non-null string for the end of the filename.</param>
		/// <param name="directory">the directory of the file.</param>
		/// <returns>the temporary file.</returns>
		public static File CreateTempFile(String prefix, String suffix, File directory) {
			// The GUID makes the name unique without looking in the directory. Prefix "x" and
			// suffix ".tmp" give "x", then 36 GUID characters, then ".tmp".
			String newFile = prefix + Guid.NewGuid() + suffix;
			String newFilePath = System.IO.Path.Combine(directory.GetAbsolutePath(), newFile);
			return new File(newFilePath);
		}
        #endregion

        #region public members
        /// <summary>
        /// Has no effect; the file is not deleted on exit.
        /// </summary>
        public void DeleteOnExit() {
        }

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <returns>true if the file was deleted, false otherwise.</returns>
        public bool Delete() {
            bool a = System.IO.File.Exists(filename);
            bool b = Directory.Exists(filename);

            if (!a && !b)
                return false;

            // Directory.Delete without recursion throws if the directory is not empty, instead of
            // returning false.
            if (b) {
                Directory.Delete(filename);
            }
            else {
                System.IO.File.Delete(filename);
            }
            return true;
        }

        /// <summary>
        /// Tests whether this process can read the File.
        /// </summary>
        /// <returns>true if this process can read the File.</returns>
        public bool CanRead() {
            // Verify that it exists.
            bool isFile = System.IO.File.Exists(filename);
            bool isDir = Directory.Exists(filename);

            if (!isFile && !isDir)
                return false;

            // Only rules for this process's user or one of its groups count. The rules come in ACL
            // order, so the first of them that includes ReadData decides: a deny rule gives false.
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            var identities = new List<IdentityReference>(current.Groups) { current.User };
            if (isFile) {
                FileSecurity fs = new System.IO.FileInfo(filename).GetAccessControl();
                // Both explicit and inherited rules are included, with identities given as
                // security identifiers.
                var rules = fs.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules) {
                    if (!identities.Contains(rule.IdentityReference))
                        continue;

                    FileSystemRights rights = rule.FileSystemRights;
                    if ((rights & FileSystemRights.ReadData) != 0) {
                        return rule.AccessControlType == AccessControlType.Allow;
                    }
                }
            } else {
                // If it is a directory, check the read and execute permissions.
                DirectorySecurity ds = new System.IO.DirectoryInfo(filename).GetAccessControl();
                var rules = ds.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules) {
                    if (!identities.Contains(rule.IdentityReference))
                        continue;

                    FileSystemRights rights = rule.FileSystemRights;
                    if ((rights & FileSystemRights.ReadData) != 0) {
                        return rule.AccessControlType == AccessControlType.Allow;
                    }
                    // For directories, the traverse right (ExecuteFile) also counts as readable.
                    if ((rights & FileSystemRights.ExecuteFile) != 0) {
                        return rule.AccessControlType == AccessControlType.Allow;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests whether this process can write to this File.
        /// </summary>
        /// <returns>true if this process can write to this File.</returns>
        public bool CanWrite() {
            // Verify that it exists.
            bool isFile = System.IO.File.Exists(filename);
            bool isDir = Directory.Exists(filename);

            if (!isFile && !isDir)
                return false;

            // A ReadOnly attribute gives false before any access rule is looked at. GetAttributes
            // also works on directories.
            FileAttributes attr = System.IO.File.GetAttributes(filename);

            // Check if it is readonly..
            if ((attr & FileAttributes.ReadOnly) != 0)
                return false;

            // As in CanRead, the first rule for this process's user or groups that names a write
            // right decides.
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            var identities = new List<IdentityReference>(current.Groups) { current.User };
            if (isFile) {
                FileSecurity fs = new System.IO.FileInfo(filename).GetAccessControl();
                var rules = fs.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules) {
                    if (!identities.Contains(rule.IdentityReference))
                        continue;

                    FileSystemRights rights = rule.FileSystemRights;
                    // FileSystemRights.Write combines several bits, so a rule holding any one of
                    // them counts.
                    if ((rights & FileSystemRights.Write) != 0) {
                        return rule.AccessControlType == AccessControlType.Allow;
                    }
                }
            } else {
                // If it is a directory, check the write permission.
                DirectorySecurity ds = new System.IO.DirectoryInfo(filename).GetAccessControl();
                var rules = ds.GetAccessRules(true, true, typeof(SecurityIdentifier));
                foreach (FileSystemAccessRule rule in rules) {
                    if (!identities.Contains(rule.IdentityReference))
                        continue;

                    FileSystemRights rights = rule.FileSystemRights;
                    if ((rights & FileSystemRights.Write) != 0) {
                        return rule.AccessControlType == AccessControlType.Allow;
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Tests whether this file exists.
		/// </summary>
		/// <returns>true if the file exists.</returns>
		public bool Exists() {
		    return System.IO.File.Exists(filename) || Directory.Exists(filename);
		}

		/// <summary>
		/// Tests whether this file is an absolute path.
		/// </summary>
		/// <returns>true if this file is an absolute path.</returns>
		public bool IsAbsolute() {
			// Where the separator is '/', a path starting with it is absolute.
			if (separatorChar == '/') {
				return filename.StartsWith(separator);
			}
			// Accepts UNC paths and any name that starts with a drive letter and a colon. So "C:"
			// and "C:foo" count as absolute, but "\foo" does not.
			if (filename.Length < 2) {
				return false;
			}
			return filename.StartsWith(separator + separator) || (Char.IsLetter(filename[0]) && filename[1] == ':');
		}

		/// <summary>
		/// Returns an abstract File that is absolute.
		/// </summary>
		public File GetAbsoluteFile() {
			if (IsAbsolute()) {
				return this;
			} else {
				// With C:\work as current directory, "a\b" becomes C:\work\a\b and "\a" becomes
				// C:\a.
				return new File(Resolve(this.filename));
			}
		}

		/// <summary>
		/// Returns the time that this file was last modified.
		/// </summary>
		/// <returns>the time that this file was last modified.</returns>
		public long LastModified() {
			try {
				long modTime = 0;
				if (System.IO.File.Exists(filename)) {
					// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds counted
					// from DateTime.MinValue in local time. Directories and missing paths give 0.
					modTime = System.IO.File.GetLastWriteTime(filename).Ticks / TimeSpan.TicksPerMillisecond;
				}
				return modTime;
			} catch (Exception e) {
				throw new IOException(e.Message, e);
			}
		}

		/// <summary>
		/// Tests the hidden attribute.
		/// </summary>
		/// <returns>true if this is a hidden file.</returns>
		public bool IsHidden() {
			bool isExists = System.IO.File.Exists(this.filename) || Directory.Exists(this.filename);
			if (!isExists)
				return false;

			FileAttributes attr = System.IO.File.GetAttributes(this.filename);
			return (attr & FileAttributes.Hidden) != 0;
		}

		/// <summary>
		/// Creates the specified directory.
		/// </summary>
		/// <returns>true if the directory was created.</returns>
		public bool Mkdir() {
			bool isFile = System.IO.File.Exists(this.filename);
			bool isDir = Directory.Exists(this.filename);
			// Returns false if anything already exists at the path or the path is invalid.
			// CreateDirectory also creates any missing parent directories.
			if (!isFile && !isDir && IsValidPath(this.filename)) {
				try {
					Directory.CreateDirectory(this.filename);
					return true;
				} catch (Exception e) {
					throw new IOException(e.Message, e);
				}
			} else {
				return false;
			}
		}


        /// <summary>
        /// GetFullPath throws for malformed paths. Both that and an invalid path character give
        /// false.
        /// </summary>
        private static bool IsValidPath(string filepath) {
            try {
                string fullPathname = Path.GetFullPath(filepath);
                return fullPathname.IndexOfAny(Path.GetInvalidPathChars()) == -1; // None bad chars.
            } catch (Exception) {
                return false;
            }
        }

		/// <summary>
		/// Gets the path name.
		/// </summary>
		/// <returns>the pathname of this file.</returns>
		public String GetPath() {
			return this.filename;
		}

		/// <summary>
		/// Returns whether the file is actually a directory.
		/// </summary>
		/// <returns>true if the file is a directory.</returns>
		public bool IsDirectory() {
			return Directory.Exists(this.filename);
		}

		/// <summary>
		/// Returns whether the file is a normal file or a directory.
		/// </summary>
		/// <returns>true if the file is a normal file.</returns>
		public bool IsFile() {
			return System.IO.File.Exists(this.filename);
		}

		/// <summary>
		/// Gets the name of the file - i.e file.txt from C:\windows\file.txt
		/// </summary>
		/// <returns>the name of this file.</returns>
		public String GetName() {
			// Splitting on backslash alone relies on normalised names. A name with no backslash is
			// returned whole, so "C:x" stays "C:x".
			int lastSlash = this.filename.LastIndexOf(separatorChar);
			if (lastSlash >= 0) {
				return this.filename.Substring(lastSlash + 1);
			}
			return this.filename;
		}

		/// <summary>
		/// Converts this file to its string representation.
		/// </summary>
		/// <returns>the String path.</returns>
		public override String ToString() {
			return this.filename;
		}

		/// <summary>
		/// Normalise a given abstract path.  Forward slashes are replaced by the
		/// platform separator (a backslash on Windows) and a trailing separator is removed.
		/// </summary>
		private static String NormalisePath(String s) {
			try {
				// Only one trailing backslash is removed, so "a//" gives "a\". A root such as
				// "C:\" becomes "C:". A null input becomes NullPointerException.
				int i = s.IndexOf('/');
				int max = s.Length;
				// Add in the System.IO version of path seperators.
				if (i >= 0) {
					s = s.Replace('/', separatorChar);
				}
				if (max > 0 && s[max - 1] == separatorChar) {
					return s.Substring(0, max - 1);
				}
				return s;
			} catch (NullReferenceException e) {
				throw new NullPointerException(e.Message, e);
			}
		}

		/// <summary>
		/// Combines parent and child path strings where both have already passed through
		/// normalisePath().
		/// </summary>
		private static String Resolve(String parent, String child) {
			try {
				int lenParent = parent.Length;
				// An empty parent returns the child. An empty child, or a lone backslash, returns
				// the parent. A child that already starts with a backslash is appended as is, so
				// ("C:\a", "\b") gives C:\a\b.
				if (lenParent == 0) {
					return child;
				}
				int lenChild = child.Length;
				if (lenChild == 0 || child == separator) {
					return parent;
				}
				
				StringBuilder sb = new StringBuilder(lenParent + lenChild);

				// Take account of the separator.
				if (child[0] == separatorChar) {
					sb.Append(parent);
					sb.Append(child);
				}
				else
				{
					sb.Append(parent);
					sb.Append(separatorChar);
					sb.Append(child);
				}
				return sb.ToString();
			} catch (NullReferenceException e) {
				throw new NullPointerException(e.Message, e);
			}
		}

		/// <summary>
		/// Resolve a given abstract path.  This involves making platform-specific substitutions.
		/// </summary>
		private static String Resolve(String path) {
			try {
				int len = path.Length;

				// If the path is an explicity path then there is nothing to resolve.
				if (separatorChar == '/' && path.StartsWith(separator)) {
					return path;
				}
				if (len >= 3 && Char.IsLetter(path[0]) && path[1] == ':' && path[2] == separatorChar) {
					return path;
				}
				if (path.StartsWith(separator + separator)) {
					return path;
				}

				if (path.StartsWith(separator)) {
					// Add in the drive of the current path.
					String userPath = GetUserPath();
					String drive = GetDrive(userPath);
					if (drive != null) {
						return drive + path;
					} else {
						// A current directory without a drive letter, such as a UNC share, gets
						// the path appended directly.
						return userPath + path;
					}
				} else if ((len >= 2) && Char.IsLetter(path[0]) && (path[1] == ':')) {
					String userPath = GetUserPath();
					String drive = GetDrive(userPath);
					if (drive != null && path.StartsWith(drive)) {
						return userPath + LeadingSlash(path.Substring(2)); // Skip the drive letter and colon, add a leading slash.. 
					} else {
						return path.Substring(0, 2) + LeadingSlash(path.Substring(2));
					}
				} else {
					return GetUserPath() + LeadingSlash(path);
				}
			} catch (NullReferenceException e) {
				throw new NullPointerException(e.Message, e);
			}
		}

		/// <summary>
		/// Adds a leading slash to a path if there isn't already one.
		/// </summary>
		/// <param name="p">The path to verify.</param>
		/// <returns>The new path.</returns>
		private static String LeadingSlash(String p) {
			if (p.Length > 0 && p[0] != separatorChar) {
				return separatorChar + p;
			} else {
				return p;
			}
		}

		/// <summary>
		/// User.Dir, normalised.
		/// </summary>
		/// <returns>The path with normalised seperators.</returns>
		private static String GetUserPath() {
			return NormalisePath(Environment.CurrentDirectory);
		}

		/// <summary>
		/// Based on the path given, it tries to find the drive.
		/// </summary>
		/// <param name="path">Path to analyse.</param>
		/// <returns>Drive of the path.</returns>
		private static String GetDrive(String path) {
			// Returns the two characters of a drive prefix, such as "C:", or null when there is
			// none.
			if (path.Length >= 2 && Char.IsLetter(path[0]) && path[1] == ':') {
				return path.Substring(0, 2);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Gets the absolute path.
		/// </summary>
		/// <returns>the absolute pathname string of this abstract pathname.</returns>
		public String GetAbsolutePath() {
			return GetAbsoluteFile().GetPath();
		}

		/// <summary>
		/// Gets the canonical path, which is the same as the absolute path.
		/// </summary>
		/// <returns>the canonical pathname string of this abstract pathname.</returns>
		public String GetCanonicalPath() {
			// No ".." segments are removed and no case is changed. This is exactly
			// GetAbsolutePath.
			return GetAbsolutePath();
		}

		/// <summary>
		/// Gets the names of the files in this directory.
		/// </summary>
		/// <returns>the files in this directory.</returns>
		public String[] List() {
			// Only files are listed; subdirectories are left out. GetFiles throws when the
			// directory does not exist.
			String[] allPaths = Directory.GetFiles(this.filename);
			if (allPaths == null) {
				return null;
			}
			String[] names = new String[allPaths.Length];
			for (int i = 0; i < allPaths.Length; i++) {
				String fullname = allPaths[i];
				int lastSlash = fullname.LastIndexOf(separatorChar);
				String jname;
				if (lastSlash >= 0) {
					jname = fullname.Substring(lastSlash + 1); // After the slash..
				} else {
					jname = fullname;
				}
				names[i] = jname;
			}
			return names;
		}

		/// <summary>
		/// Gets the parent path (everything before the last file seperator) of this file, or null if there is none.
		/// </summary>
		public String GetParent() {
			int n = this.filename.LastIndexOf(separatorChar);
			if (n >= 0) {
				return this.filename.Substring(0, n);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Gets this file's parent as a File object or null if there is none.
		/// </summary>
		public File GetParentFile() {
			String p = this.GetParent();
			if (p == null) {
				return null;
			} else {
				return new File(p);
			}
		}

		/// <summary>
		/// Gets a list of the files in the directory specified by this object.
		/// </summary>
		/// <param name="filter">the filter to use to check whether a file should be in the list, or null for all files.</param>
		public String[] List(FilenameFilter filter) {
			String[] allPaths = Directory.GetFiles(this.filename);
			if (allPaths == null) {
				return null;
			}
			System.Collections.ArrayList files = new System.Collections.ArrayList(allPaths.Length);
            foreach (string fullpath in allPaths) {
				int lastSlash = fullpath.LastIndexOf(separatorChar);
				String jname;
				if (lastSlash >= 0) {
					jname = fullpath.Substring(lastSlash + 1); // After the slash..
				} else {
					jname = fullpath;
				}
				// The filter receives this directory and the bare file name, not the full path.
				if (filter == null || filter.Accept(this, jname)) {
					files.Add(jname);
				}
            }
			return (String[]) files.ToArray(typeof(String));
		}

		/// <summary>
		/// List all of the files in this directory.  If the file list could not be listed, null is returned.
		/// </summary>
		/// <returns>an array of files in this directory.</returns>
		public File[] ListFiles() {
            // Subdirectories come first, then files, each as a full path.
            String[] allPaths = GetFilesAndDirectories(this.filename);
            if (allPaths == null)
                return null;
            int nfiles = allPaths.Length;
            File[] files = new File[nfiles];
            for (int j = 0; j < nfiles; j++) {
                files[j] = new File(allPaths[j]);
            }
            return files;
		}


        /// <summary>
        /// List all of the files in this directory.
        /// If the file list could not be listed, null is returned.
        /// Files will only be returned that filter.accept( ) return's true for the file.
        /// </summary>
        /// <param name="filter">the FilenameFilter to use to filter the files to return.</param>
        /// <returns>an array of files in this directory.</returns>
        public File[] ListFiles(FilenameFilter filter) {
            String[] allPaths = GetFilesAndDirectories(this.filename);
            if (allPaths == null)
                return null;

            ArrayList files = new ArrayList(allPaths.Length);
            foreach (var fullpath in allPaths) {
                int lastSlash = fullpath.LastIndexOf(separatorChar);
                String name;
                if (lastSlash >= 0) {
                    name = fullpath.Substring(lastSlash + 1); // After the slash..
                } else {
                    name = fullpath;
                }

                if (filter == null || filter.Accept(this, name)) {
                    files.Add(new File(fullpath));
                }
            }
            return (File[])files.ToArray(typeof(File));
        }

        /// <summary>
        /// List all of the files in this directory.  If the file list could not be listed, null is returned.
        /// Files will only be returned that filter.accept( ) return's true for the file.
        /// </summary>
        /// <param name="filter">the FilenameFilter to use to filter the files to return.</param>
        /// <returns>list all the files which meet the criteria specified by the filter.</returns>
        public File[] ListFiles(FileFilter filter) {
            String[] allPaths = GetFilesAndDirectories(this.filename);
            if (allPaths == null)
                return null;

            ArrayList files = new ArrayList(allPaths.Length);
            foreach (var fullpath in allPaths) {
                File f = new File(fullpath);
                if (filter == null || filter.Accept(f)) {
                    files.Add(f);
                }
            }
            return (File[])files.ToArray(typeof(File));
        }

        public override bool Equals(object obj) {
            if (this == obj) {
                return true;
            }
            File otherObj = obj as File;
            if (otherObj == null) {
                return false;
            }
            // Compares the stored names ordinally and case-sensitively, without resolving them
            // against the current directory.
            return Object.Equals(filename, otherObj.filename);
        }

        #endregion
        public override int GetHashCode() {
            // Uses the same string as Equals, so equal files hash alike.
            return this.filename.GetHashCode();
        }

        /// <summary>
        /// Return an array that contains the full paths of all sub directories of this directory,
        /// followed by the full paths of all of its files.
        /// If there are no files or directories, an empty array is returned.
        /// </summary>        
        private string[] GetFilesAndDirectories(string path) {
            string[] Directories = Directory.GetDirectories(this.filename);
            string[] Files = Directory.GetFiles(this.filename);

            string[] Array = null;
            // When one list is empty the other array is returned as it is. Otherwise directories
            // come first and files follow: 2 directories and 3 files give 5 entries, with the
            // files at index 2 to 4.
            if (Directories.Length == 0 && Files.Length == 0) {
                Array = new string[0];
            } else if (Directories.Length > 0 && Files.Length == 0) {
                Array = Directories;
            } else if (Files.Length > 0 && Directories.Length == 0) {
                Array = Files;
            } else {
                Array = new string[Directories.Length + Files.Length];
                System.Array.Copy(Directories, Array, Directories.Length);
                System.Array.Copy(Files, 0, Array, Directories.Length, Files.Length);
            }
            return Array;
        }

        public long Length()
        {
            try {
                // A missing path, a directory or any other failure gives 0.
                FileInfo fi = new FileInfo(Resolve(this.filename));
                return fi.Length;
            } catch (Exception) {
                return 0;
            }
        }

        public int CompareTo(object other)
        {
            // Any argument that is not a File, including null, throws InvalidCastException.
            if(!(other is File)) {
                throw new InvalidCastException();
            }
            // Orders by absolute path lower-cased, so two names that differ only in case compare
            // as 0.
            return this.GetCanonicalPath().ToLowerInvariant().CompareTo((other as File).GetCanonicalPath().ToLowerInvariant());
        }
    }
}
