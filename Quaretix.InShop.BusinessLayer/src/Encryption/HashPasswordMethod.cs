/*
 * Parses and builds stored password hashes of the form headers ':' hash. Headers are one or more
 * method headers joined by '-', and each header is a method number followed by '|'-separated
 * parameters. getUsedHashMethods splits the prefix, and Create picks the subclass by number; the
 * subclass constructor then fills Parameters. The MD5, PBKDF2 and BCrypt subclasses build hashes
 * with CreatePasswordHash and check them with Validate, which also accepts the upper-cased
 * password and, for short stored strings, a matching hash prefix. EncodeValue escapes the
 * delimiters inside values.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.Encryption
{
    /// <summary>
    /// Name is empty for positional parameters, which is how parts without '=' are parsed.
    /// </summary>
    class HashMethodParameter
    {
        public HashMethodParameter(string key, string value)
        {
            Name = key;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; internal set; }
        /// <summary>
        /// Yields "name=value" when a name is set, else the bare value, the form GetHeader writes.
        /// </summary>
        public override string ToString()
        {
            string ret = string.Empty;
            if (!string.IsNullOrEmpty(Name))
                ret = Name + "=";
            ret += Value;
            return ret;
        }

    }

    abstract class HashPasswordMethod
    {
        public abstract string CreatePasswordHash(string password, bool withHeader);
        public abstract bool Validate(string inputPassword, string correctFullHash);

        public virtual EnumHashPasswordMethod Method { get; private set; }
        /// <summary>
        /// Stays null when a header line had no '|', so every reader checks for null.
        /// </summary>
        public List<HashMethodParameter> Parameters { get; protected set; }

        public string GetParam(int paramIndex)
        {
            return GetParam(paramIndex, string.Empty);
        }

        /// <summary>
        /// A missing list or an index past the end returns defValue; a present but empty value is
        /// returned as it is.
        /// </summary>
        public string GetParam(int paramIndex, string defValue)
        {
            if (Parameters == null  || Parameters.Count <= paramIndex)
                return defValue;

            return Parameters[paramIndex].Value;
        }

        public int GetIntParam(int paramIndex, int defValue)
        {
            if (Parameters == null || Parameters.Count <= paramIndex)
                return defValue;
            string Value = Parameters[paramIndex].Value;
            if (string.IsNullOrEmpty(Value))
                return defValue;

            int iValue;
            if (int.TryParse(Value, out iValue))
                return iValue;
            // We should not fail with exception if low parameters with hash algorithm parameters is changed
            return defValue;      
        }

        /// <summary>
        /// Takes the first parameter whose name matches ignoring case; positional parameters have
        /// empty names, so only "name=value" parts can match.
        /// </summary>
        public int GetIntParam(string paramName, int defValue)
        {
            if (Parameters == null || Parameters.Count == 0)
                return defValue;

            string value = string.Empty;
            foreach (var param in Parameters)
            {
                if (string.Compare(param.Name, paramName, true) == 0)
                {
                    value = param.Value;
                    break;
                }
            }
            if (string.IsNullOrEmpty(value))
                return defValue;
            
            int iValue;
            if (int.TryParse(value, out iValue))
                return iValue;
            // We should not fail with exception if low parameters with hash algorithm parameters is changed
            return defValue;
        }

        /// <summary>
        /// Pads the list with empty unnamed entries up to index. Example: index 2 on an empty list
        /// adds three entries and sets the third.
        /// </summary>
        protected void SetParameter(int index, string value)
        {
            if (Parameters == null)
                Parameters = new List<HashMethodParameter>();

            while (Parameters.Count <= index)
            {
                Parameters.Add(new HashMethodParameter(string.Empty, string.Empty));    
            }
            Parameters[index].Value = value;
        }

        /// <summary>
        /// A non-number throws FormatException, and a number above the enum's member count minus
        /// one throws ArgumentException.
        /// </summary>
        private static EnumHashPasswordMethod strToHashPasswordMethod(string value)
        {
            int iResult;
            if (!int.TryParse(value, out iResult))
                throw new FormatException("Hash is not in correct format, first must be version number");

            var maxValueIndex = Enum.GetValues(typeof(EnumHashPasswordMethod)).GetUpperBound(0);
            if (iResult > maxValueIndex)
                throw new ArgumentException("Unknown version of hash algorithm is specified!");
            
            return (EnumHashPasswordMethod)iResult;
        }

        /// <summary>
        /// Splits at the first '=' into name and value; with no '=' or a leading '=', the whole
        /// string is the value and the name is empty. A final '=' on strings longer than 10
        /// characters, or a trailing "==", stays part of the value. Example: "it=16" gives ("it",
        /// "16"), while the 24-character Base64 of a 16-byte salt ends in "==" and stays whole.
        /// </summary>
        private static string[] SplitNameValue(string namevalue)
        {
            string name = string.Empty;
            string value = namevalue;

            int iSeparatorIndex = namevalue.IndexOf('=');
            if (iSeparatorIndex > 0)
            {
                // Protection against value settings from Yahoo API key which could have special cheracters at the end
                if (iSeparatorIndex == namevalue.Length - 1 && namevalue.Length > 10)
                    iSeparatorIndex = -1;
                else if (iSeparatorIndex == namevalue.Length - 2)
                {
                    if (namevalue[iSeparatorIndex + 1] == '=')
                        iSeparatorIndex = -1;
                    
                }
            }

            if (iSeparatorIndex > 0)
            {
                name = namevalue.Substring(0, iSeparatorIndex);
                value = namevalue.Substring(iSeparatorIndex + 1);                

            }
            return (new string[] { name, value });
        }

        /// <summary>
        /// Does an byte-by-byte comparison of the two hashes.
        /// </summary>
        /// <param name="a">The first hash to compare.</param>
        /// <param name="b">The second hash to compare.</param>
        /// <returns>True if the two hashes are equal, false if otherwise.</returns>
        protected static bool SlowEquals(byte[] a, byte[] b)
        {
            // Seeding diff with the length difference makes unequal lengths fail. Every shared
            // position is visited without an early exit, so timing does not reveal where the first
            // mismatch lies. Example: [1,2] vs [1,3] gives diff 1, so false.
            uint diff = (uint)a.Length ^ (uint)b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                diff |= (uint)a[i] ^ (uint)b[i];
            }
            return diff == 0;
        }

        /// <summary>
        /// Does an char-by-char comparison of the two hashes.
        /// </summary>
        /// <param name="a">The first hash to compare.</param>
        /// <param name="b">The second hash to compare.</param>
        /// <returns>True if the two hashes are equal, false if otherwise.</returns>
        protected static bool SlowEquals(string a, string b)
        {
            // Same scheme, applied per UTF-16 char.
            uint diff = (uint)a.Length ^ (uint)b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                diff |= (uint)a[i] ^ (uint)b[i];
            }
            return diff == 0;
        }

        /// <summary>
        /// Escapes the format's three delimiters: ':' before the hash, '|' between parameters and
        /// '-' between methods.
        /// </summary>
        protected static string EncodeValue(string value)
        {
            string ret = value.Replace(":", "%3A");
            ret = ret.Replace("|", "%7C");
            ret = ret.Replace("-", "%2D");
            return ret;
        }

        protected static string DecodeValue(string value)
        {
            // Reverses EncodeValue; GetRawHash applies it to the hash part.
            var ret = value.Replace("%3A", ":");
            ret = ret.Replace("%7C", "|");
            ret = ret.Replace("%2D", "-");
            return ret;            
        }

        protected HashPasswordMethod()
        {
            Parameters = new List<HashMethodParameter>(); 
        }

        /// <summary>
        /// Parses one header such as "n|16|abc==": the text before the first '|' becomes Method,
        /// and each later part becomes a parameter via SplitNameValue.
        /// </summary>
        protected HashPasswordMethod(string line)
        {
            var value = line;
            if (line.Contains("|"))
            {
                var splits = line.Split('|');
                value = splits[0];
                Parameters = new List<HashMethodParameter>();
                for (int i = 1; i < splits.Length; i++)
                {
                    string name, valueParam;
                    string[] nameValue = SplitNameValue(splits[i]);
                    name = nameValue[0];
                    valueParam = nameValue[1];
                    var srp = new HashMethodParameter(name, valueParam);
                    Parameters.Add(srp);
                }
            }
            Method = strToHashPasswordMethod(value);
        }

        protected HashPasswordMethod(EnumHashPasswordMethod method)
        {
            Method = method;
            Parameters = new List<HashMethodParameter>();
        }

        /// <summary>
        /// Each argument is parsed like a header part, so "name=value" gives a named parameter and
        /// anything else a positional one.
        /// </summary>
        protected HashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters)
        {
            Method = method;
            Parameters = new List<HashMethodParameter>();
            foreach(var param in parameters)
            {
                string name, value;
                string[] namevalue = SplitNameValue(param);
                name = namevalue[0];
                value = namevalue[1];
                var srp = new HashMethodParameter(name, value);
                Parameters.Add(srp);
            }
        }

        /// <summary>
        /// Writes the method number, then "|" and each parameter's ToString, the form the line
        /// constructor reads; values are not escaped here.
        /// </summary>
        internal virtual string GetHeader()
        {
            string Result = ((int)Method).ToString();
            if (Parameters != null && Parameters.Count > 0)
            {
                for (int i=0; i<Parameters.Count;i++)
                {
                    string param = Parameters[i].ToString();
                    Result += "|" + param;
                }
            }
            return Result;
        }

        /// <summary>
        /// Both obsolescence checks default to false; MD5 reports itself obsolete, and PBKDF2
        /// reports low iteration parameters.
        /// </summary>
        public virtual bool IsObsoleted()
        {
            return false;
        }

        public virtual bool IsParamsObsoleted()
        {
            return false;
        }

        /// <summary>
        /// Returns the decoded text after the last ':', or the whole string when no ':' follows the
        /// first character.
        /// </summary>
        public virtual string GetRawHash(string fullHash)
        {
            int pos = fullHash.IndexOf(':');
            if (pos > 0)
            {
                string[] splits = fullHash.Split(':');
                return DecodeValue(splits[splits.Length - 1]);
            } 
            return fullHash;
        }

        #region static methods

        private static EnumHashPasswordMethod[] _obsoletedHashMethods = new EnumHashPasswordMethod[]
        {
            EnumHashPasswordMethod.MD5
        };



        /// <summary>
        /// Only the number before the first '|' selects the subclass; the whole line is passed on
        /// so the constructor parses the parameters. An in-range number without a case here throws
        /// ArgumentException.
        /// </summary>
        internal static HashPasswordMethod Create(string line)
        {
            var value = line;
            if (line.Contains("|"))
            {
                var splits = line.Split('|');
                value = splits[0];
      
            }
            switch(strToHashPasswordMethod(value))
            {
                case EnumHashPasswordMethod.MD5:
                    return new MD5HashPasswordMethod(line);
                case EnumHashPasswordMethod.PBKDF2:
                    return new PBKDF2HashPasswordMethod(line);
                case EnumHashPasswordMethod.BCRYPT:
                    return new BCrypHashPasswordMethod(line);
                default:
                    throw new ArgumentException("Unknown hash method: " + line);
            }
        }

        /// <summary>
        /// A string without ':' is a bare MD5 hash. Otherwise the text before the first ':' is
        /// split on '-' and each piece goes through Create, keeping the stored order. Example:
        /// "h1-h2:xyz" yields two methods, from h1 and then h2.
        /// </summary>
        public static List<HashPasswordMethod> getUsedHashMethods(string fullCorrectHash)
        {
            int posAfterType = fullCorrectHash.IndexOf(':');
            List<HashPasswordMethod> Result = new List<HashPasswordMethod>();

            if (posAfterType == -1) // no delimeter (:) found => default is MD5
            {
                Result.Add(new MD5HashPasswordMethod());
                return Result;
            }
            else
            {
                var splits = fullCorrectHash.Split(':');
                if (splits.Length > 1)
                {
                    string hashMethodsDef = splits[0];
                    string[] hashdefSplits = hashMethodsDef.Split('-');
                    foreach (var hashDef in hashdefSplits)
                    {
                        var method = Create(hashDef);
                        Result.Add(method);
                    }
                    return Result;
                }
                else
                    throw new FormatException("Hash is not in correct format.");
            }
        }

        #endregion
    }

#region MD5

    /// <summary>
    /// Hashes through MicroCoreModule.CreateHashMD5 and always reports itself obsolete.
    /// </summary>
    class MD5HashPasswordMethod : HashPasswordMethod
    {
        public MD5HashPasswordMethod(string line) : base(line)
        {

        }

        public MD5HashPasswordMethod(EnumHashPasswordMethod method) : base(method)
        {
        }

        public MD5HashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters) : base(method, parameters)
        {
        }

        public MD5HashPasswordMethod()
        {
            Parameters = new List<HashMethodParameter>();
        }

        public override bool IsObsoleted()
        {
            return true;
        }

        public override EnumHashPasswordMethod Method
        {
            get
            {
                return EnumHashPasswordMethod.MD5;
            }
        }

        /// <summary>
        /// withHeader is ignored, so the result never carries a header.
        /// </summary>
        public override string CreatePasswordHash(string password, bool withHeader)
        {
            string ret = string.Empty;
            MicroCoreModule.CreateHashMD5(password, ref ret);
            return ret;
        }

        /// <summary>
        /// Compares the stored raw hash with the hash of the password as typed, then with the hash
        /// of its upper-cased form.
        /// </summary>
        public override bool Validate(string inputPassword, string correctFullHash)
        {
            var rawHash = GetRawHash(correctFullHash);

            string sPass = string.Empty;
            MicroCoreModule.CreateHashMD5(inputPassword, ref sPass);
            bool valid = sPass.CompareTo(rawHash) == 0;
            if (valid == false)
            {
                MicroCoreModule.CreateHashMD5(inputPassword.ToUpper(), ref sPass);
                valid = sPass.CompareTo(rawHash) == 0;
            }
            return valid;
        }
    }
#endregion

#region PBKDF2

    class PBKDF2HashPasswordMethod : HashPasswordMethod
    {
        #region constants

        // The following constants may be changed without breaking existing hashes.
        private const int DefIterationsExp = 16;
        /// <summary>
        /// A stored exponent below this makes IsParamsObsoleted true; the default of 16 means 2^16
        /// = 65,536 iterations.
        /// </summary>
        private const int MinIterationsExp = 16;
        public const int SALTBYTESIZE = 16;
        /// <summary>
        /// 20 derived bytes, which Base64-encode to 28 characters.
        /// </summary>
        public const int HASHBYTESIZE = 20;

        #endregion

        /// <summary>
        /// Once Salt has been read, this keeps the salt fixed for the instance, so
        /// CreatePasswordHash and GetHeader use the same bytes.
        /// </summary>
        private byte[] _salt = null;

        #region constructors

        public PBKDF2HashPasswordMethod(string line)
            : base(line)
        {
         
        }


        public PBKDF2HashPasswordMethod(EnumHashPasswordMethod method)
            : base(method)
        {
        }

        public PBKDF2HashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters)
            : base(method, parameters)
        {
        }

        #endregion

        #region properties

        public override EnumHashPasswordMethod Method
        {
            get
            {
                return EnumHashPasswordMethod.PBKDF2;
            }
        }

        public override bool IsParamsObsoleted()
        {
            return IterationsExp < MinIterationsExp;
        }

        /// <summary>
        /// Reads the Base64 salt from parameter 1, or generates 16 random bytes once when it is
        /// absent. A new salt exists only in memory until GetHeader writes it, so the header must
        /// be stored with the hash.
        /// </summary>
        public byte[] Salt
        {
            get
            {
                if (_salt == null)
                {
                    var saltStr = GetParam(1);
                    if (!string.IsNullOrEmpty(saltStr))
                        _salt = Convert.FromBase64String(saltStr);
                    if (_salt == null)
                    {
                        _salt = GenerateSalt();
                    }
                }
                return _salt;
            }

            set
            {
                _salt = value;
            }
        }

        public string SaltStr
        {
            get
            {
                return Convert.ToBase64String(Salt);
            }
        }

        /// <summary>
        /// Parameter 0, falling back to 16 when missing or unreadable; it is read again on every
        /// access.
        /// </summary>
        public int IterationsExp
        {
            get
            {
                return GetIntParam(0, DefIterationsExp);
            }
        }

        #endregion

        #region private methods

        private byte[] GenerateSalt()
        {
            RNGCryptoServiceProvider csp = new RNGCryptoServiceProvider();
            byte[] salt = new byte[SALTBYTESIZE];
            csp.GetBytes(salt);
            return salt;
        }

        #endregion
        // Format: {HashTypeNumber}|{iterationsExp}|{salt}:{pbkdf2}

        internal override string GetHeader()
        {
            // Always writes the exponent and salt, even when they were defaulted or generated,
            // giving for example "n|16|" plus 24 salt characters.
            return ((int)Method).ToString() + "|" + IterationsExp.ToString() + "|" + EncodeValue(SaltStr);
        }

        /// <summary>
        /// With withHeader the hash becomes "header:hash"; with a one-digit method number that is 5
        /// + 24 + 1 + 28 = 58 characters.
        /// </summary>
        public override string CreatePasswordHash(string password, bool withHeader)
        {
            var hash = CreateHashPBKDF2(password, Salt, IterationsExp, HASHBYTESIZE);
            hash = EncodeValue(hash);
            if (withHeader)
                hash = GetHeader() + ":" + hash;
            return hash;            
        }

        /// <summary>
        ///  Creates a PBKDF2 hash from a password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="salt">The salt.</param>
        /// <param name="iterationsExp">The PBKDF2 iteration count as a power of two.</param>
        /// <param name="hashByteSize">The size of the hash to generate, in bytes.</param>
        /// <returns>A hash of the password.</returns>
        private static string CreateHashPBKDF2(string password, byte[] salt, int iterationsExp, int hashByteSize)
        {  
            // Hash the password and encode the parameters
            byte[] hash = GetPbkdf2Bytes(password, salt, iterationsExp, hashByteSize);
            string Result = Convert.ToBase64String(hash);

            return Result;
        }

        /// <summary>
        /// Hash password with pbkdf2 hash algorithmus from standardized library
        /// </summary>
        /// <param name="password">password - text string</param>
        /// <param name="salt">salst - byte</param>
        /// <param name="iterationsExp">number of iterations power 2</param>
        /// <param name="outputBytes">lenght of final hash</param>
        /// <returns></returns>
        private static byte[] GetPbkdf2Bytes(string password, byte[] salt, int iterationsExp, int outputBytes)
        {
            Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt);
            // The iteration count is 2 to the power of the exponent, so 16 gives 65,536 and each
            // step up doubles the cost. This Rfc2898DeriveBytes constructor uses HMAC-SHA1.
            pbkdf2.IterationCount = (int)Math.Round(Math.Pow(2,iterationsExp)); 
            return pbkdf2.GetBytes(outputBytes);
        }

        /// <summary>
        /// Validates a password given a hash of the correct one.
        /// </summary>
        /// <param name="password">The password to check.</param>
        /// <param name="correctHash">A hash of the correct password.</param>
        /// <returns>True if the password is correct. False otherwise.</returns>
        private bool ValidatePasswordPBKDF2(string password, string correctHash, int iterationsExp)
        {
            // Derives as many bytes as the stored hash decodes to, so hashes of any stored length
            // can be checked. Text that is not Base64 counts as a mismatch.
            try
            {
                byte[] hash = Convert.FromBase64String(correctHash);

                byte[] testHash = GetPbkdf2Bytes(password, Salt, iterationsExp, hash.Length);
                return SlowEquals(hash, testHash);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Tries the password as typed, then upper-cased. Only a stored string of at most 50
        /// characters may also match by prefix; a full hash with its header is 58 characters, so
        /// only shorter values reach that check.
        /// </summary>
        public override bool Validate(string inputPassword, string fullCorrectHash)
        {
            var rawHash = GetRawHash(fullCorrectHash);

            bool valid = ValidatePasswordPBKDF2(inputPassword, rawHash, IterationsExp);
            if (!valid)
            {
                valid = ValidatePasswordPBKDF2(inputPassword.ToUpper(), rawHash, IterationsExp);
            }

            if (!valid && fullCorrectHash.Length <= 50)
            {
                valid = ValidatePasswordPBKDF2Partial(inputPassword, rawHash, IterationsExp);
                if (!valid)
                {
                    valid = ValidatePasswordPBKDF2Partial(inputPassword.ToUpper(), rawHash, IterationsExp);
                }
            }
            return valid;
        }

        /// <summary>
        /// Stored hashes of 5 characters or fewer are refused. Otherwise it derives as many bytes
        /// as the stored text has characters; their Base64 is always longer, so it is cut to the
        /// stored length and compared. Example: a 20-character stored hash is compared with the
        /// first 20 of the 28 characters from 20 derived bytes.
        /// </summary>
        private bool ValidatePasswordPBKDF2Partial(string password, string correctHash, int iterationsExp)
        {
            if (correctHash.Length <= 5) // shorter hash is dangerous
                return false;
            byte[] testHash = GetPbkdf2Bytes(password, Salt, iterationsExp, correctHash.Length);
            var id = Convert.ToBase64String(testHash);
            if (id.Length > correctHash.Length)
                id = id.Substring(0, correctHash.Length);

            return (string.Compare(id, correctHash) == 0);
        }

    }
#endregion

    /// <summary>
    /// Uses BCrypt.Net. The header keeps the work factor and the whole bcrypt salt string, while
    /// the hash part keeps only what follows the salt.
    /// </summary>
    class BCrypHashPasswordMethod : HashPasswordMethod
    {
        private const int DEFAULT_WORKFAKTOR = 10;
        private string _salt = null;
        private int? _workFaktor = null;

        #region constructors

        public BCrypHashPasswordMethod(string line)
            : base(line)
        {
        }

        public BCrypHashPasswordMethod(EnumHashPasswordMethod method)
            : base(method)
        {
        }

        public BCrypHashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters)
            : base(method, parameters)
        {
        }

        #endregion
        public override EnumHashPasswordMethod Method
        {
            get
            {
                return EnumHashPasswordMethod.BCRYPT;
            }
        }

        #region override methods

        /// <summary>
        /// Comes from parameter 1 or, when that is absent, from a new bcrypt salt for WorkFaktor,
        /// cached after the first read. A new salt persists only through GetHeader.
        /// </summary>
        public string Salt
        {
            get
            {
                if (string.IsNullOrEmpty(_salt))
                {
                    _salt = GetParam(1);
                    if (string.IsNullOrEmpty(_salt))
                    {
                        _salt = BCrypt.Net.BCrypt.GenerateSalt(WorkFaktor);
                    }
                }
                return _salt;
            }
        }

        /// <summary>
        /// Parameter 0, defaulting to 10, cached on first read.
        /// </summary>
        public int WorkFaktor
        {
            get
            {
                if (_workFaktor != null)
                    return (int)_workFaktor;
                _workFaktor = GetIntParam(0, DEFAULT_WORKFAKTOR);
                return (int)_workFaktor;
            }
        }

        /// <summary>
        /// bcrypt output begins with the salt string, so that prefix is cut off before escaping. A
        /// standard 29-character salt and a 60-character bcrypt hash leave 31 characters.
        /// </summary>
        public override string CreatePasswordHash(string password, bool withHeader)
        {
            var newsalt = Salt;

            string hash = BCrypt.Net.BCrypt.HashPassword(password, newsalt);
            // omit salt from the result
            if (hash.StartsWith(newsalt))
            {
                hash = hash.Substring(newsalt.Length);
            }

            hash = EncodeValue(hash);
            if (withHeader)
                hash = GetHeader() + ":" + hash;
            return hash;
        }

        internal override string GetHeader()
        {
            return ((int)Method).ToString() + "|" + WorkFaktor.ToString() + "|" + EncodeValue(Salt);
        }


        #endregion

        /// <summary>
        /// Validates a password given a hash of the correct one.
        /// </summary>
        /// <param name="inputPassword">The password to check.</param>
        /// <param name="correctFullHash">A  full hash of the correct password.</param>
        /// <returns>True if the password is correct. False otherwise.</returns>
        public override bool Validate(string inputPassword, string correctFullHash)
        {
            var rawHash = GetRawHash(correctFullHash);
            // Prepending the salt rebuilds the full bcrypt string that Verify expects, so Salt
            // must come from this hash's own header.
            var saltReconstructed = Salt + rawHash;
            bool valid = BCrypt.Net.BCrypt.Verify(inputPassword, saltReconstructed);

            if (!valid)
                valid = BCrypt.Net.BCrypt.Verify(inputPassword.ToUpper(), saltReconstructed);

            // With "n|10|", a 29-character salt, ':' and 31 characters, a full stored hash has 66
            // characters, so only shorter stored values reach this check.
            if (!valid && correctFullHash.Length <= 50)
                valid = validatePartial(inputPassword, rawHash);

            return valid;
        }

        /// <summary>
        /// Rehashes the password with the stored salt, strips the salt and compares the first
        /// stored-length characters; stored hashes of 5 characters or fewer are refused. Unlike
        /// Validate, it does not retry with the upper-cased password.
        /// </summary>
        private bool validatePartial(string inputPassword, string rawCorrectHash)
        {
            var newSalt = Salt;
            var hash = BCrypt.Net.BCrypt.HashPassword(inputPassword, newSalt);
            if (hash.StartsWith(newSalt))
                hash = hash.Substring(newSalt.Length);

            if (rawCorrectHash.Length <= 5) // shorter hash is dangerous
                return false;
            else if (rawCorrectHash.Length < hash.Length)
                hash = hash.Substring(0, rawCorrectHash.Length);

            bool valid = SlowEquals(rawCorrectHash, hash);

            return valid;

        }


    }
}
