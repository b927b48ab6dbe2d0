using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evrania.Services.Common
{
    /// <summary>
    /// Parses switch-style command lines into named switches, each holding the values that follow
    /// it. For example, "-to a b /Log x" gives "-to" = [a, b] and "/log" = [x].
    /// </summary>
    public class CommandArguments
    {
        #region Data members
        /// <summary>
        /// Keys are the lower-cased switch text, including its leading '-' or '/', so lookups
        /// ignore case.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, CommandValue> c_arguments;
        #endregion

        #region Public members

        public CommandArguments(String[] args)
        {
            c_arguments = new System.Collections.Generic.Dictionary<string, CommandValue>();

            // A null or empty args array gives an empty collection rather than an error.
            if (args == null || args.Length == 0)
                return;

            try
            {
                CommandValue command = null;

                foreach (String arg in args)
                {
                    // A token starting with '-' or '/' opens a switch, and every later plain token
                    // is a value of the most recent switch.
                    if (IsCommand(arg))
                    {
                        String fixedName = arg.ToLower();

                        // A repeated switch reuses the earlier entry, so its values accumulate.
                        // The entry keeps the spelling of its first occurrence as its Name.
                        if (c_arguments.ContainsKey(fixedName))
                            command = c_arguments[fixedName];
                        else
                        {
                            command = new CommandValue(arg);
                            c_arguments.Add(fixedName, command);
                        }
                    }
                    else
                    {

                        // A plain value before any switch has no owner and is rejected.
                        if (command == null)
                            throw new ArgumentException("non-named value found: [" + arg + "]");

                        command.Add(arg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every parse failure is wrapped, including a blank token rejected by IsCommand,
                // so callers see one exception type.
                throw new CommandArgumentsMalformedException(ex);
            }
        }

        /// <summary>
        /// Gets the number of arguments (not individual values) stored in this collection.
        /// </summary>
        public int Count
        {
            get { return c_arguments.Count; }
        }

        /// <summary>
        /// list every argument that is stored in this collection.
        /// </summary>
        public IEnumerable<CommandValue> Arguments
        {
            get
            {
                // Order follows the dictionary's enumeration, which is not guaranteed to match the
                // command-line order.
                foreach (var arg in c_arguments)
                    yield return arg.Value;
            }
        }
        /// <summary>
        /// Asserts that the specified arguments exist in this collection. Throws an excpetion of the argument is not found.
        /// </summary>
        /// <param name="args">names of arguments to test</param>
        /// <exception cref="CommandArgumentNotFoundException">Thrown if the named argument is not found</exception>
        public void AssertArguments(String[] args)
        {
            foreach (String arg in args)
            {
                if (!HaveArgument(arg))
                    throw new CommandArgumentNotFoundException(arg);
            }
        }

        /// <summary>
        /// Asserts that the specified arguments exist in this collection. Throws an excpetion of the argument is not found.
        /// </summary>
        /// <param name="arg">names of arguments to test</param>
        /// <exception cref="CommandArgumentNotFoundException">Thrown if the named argument is not found</exception>
        public void AssertArguments(String arg)
        {
            if (!HaveArgument(arg))
                throw new CommandArgumentNotFoundException(arg);
        }

        /// <summary>
        /// Tests for the existence of the specified named arguments in this collection
        /// </summary>
        /// <param name="args">names of arguments to test</param>
        /// <returns>true only if all named arguments have values in this collection</returns>
        public bool ValidateArguments(String[] args)
        {
            foreach (String arg in args)
            {
                if (!HaveArgument(arg))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Tests for the existence of the specified named argument in this collection
        /// </summary>
        /// <param name="args">name of argument to test</param>
        /// <returns>true only if the named argument has a Value in this collection</returns>
        public bool ValidateArguments(String arg)
        {
            if (!HaveArgument(arg))
                return false;

            return true;
        }

        /// <summary>
        /// Asserts that all of the specified arguments exist in this collection. Throws an excpetion of the first missing argument.
        /// </summary>
        /// <param name="args">names of arguments to test</param>
        /// <exception cref="CommandArgumentNotFoundException">Thrown if the named argument is not found</exception>
        /// <remarks>This really doesn't do anything new, as I found it was hard to remember which we had, and which required.
        ///          So I've added some pretty synonyms</remarks>
        public void AssertAllArguments(String[] args)
        {
            this.AssertArguments(args);
        }

        /// <summary>
        /// Tests that all of the specified named arguments in this collection
        /// </summary>
        /// <param name="args">names of arguments to test</param>
        /// <returns>true only if all named arguments have values in this collection</returns>
        /// <remarks>This really doesn't do anything new, as I found it was hard to remember which we had, and which required.
        ///          So I've added some pretty synonyms</remarks>
        public bool ValidateAllArguments(String[] args)
        {
            return this.ValidateArguments(args);
        }

        /// <summary>
        /// Asserts that at least one of the specified arguments exists in this collection.
        /// </summary>
        /// <param name="args">arguments that might exist</param>
        /// <exception cref="CommandArgumentNotFoundException">Thrown if NO argument is not found</exception>
        public void AssertAnyArgument(String[] args)
        {
            // An empty array always throws, because nothing can be found.
            foreach (String arg in args)
            {
                if (HaveArgument(arg))
                    // one was found
                    return;
            }

            // none are found, we crap out!
            throw new CommandArgumentNotFoundException();
        }

        /// <summary>
        /// Tests for the existence of at least one of the specified named arguments in this collection
        /// </summary>
        /// <param name="args">names of arguments to test</param>
        /// <returns>true only if at least on of named arguments have values in this collection</returns>
        public bool ValidateAnyArgument(String[] args)
        {
            // An empty array returns false.
            foreach (String arg in args)
            {
                if (HaveArgument(arg))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the argument value at the specified index.
        /// </summary>
        /// <param name="index">index</param>
        /// <returns></returns>
        /// <exception cref="IndexOutOfRangeException"/>
        public CommandValue this[int index]
        {
            get
            {
                // Walks the enumeration to reach the index, so each access costs O(index).
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException("index");

                int count = 0;
                foreach (CommandValue value in this.Arguments)
                {
                    if (count == index)
                        return value;

                    count++;
                }

                // bad index!
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the specified named argument. any exceptions thrown by the underlying Dictionary that this collection
        /// is derived from (such as KeyNotFoundException) may be thrown if index does not exist in the collection
        /// </summary>
        public CommandValue this[string index]
        {
            get { return GetValue(index); }
        }

        /// <summary>
        /// Gets the value for the specified argument or throws an exception if not found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public CommandValue GetValue(String index)
        {
            // Switch names are looked up lower-cased, so "-To" and "-to" find the same entry.
            if (StringUtils.IsNullOrBlank(index))
                throw new ArgumentNullException("index");

            CommandValue command = null;
            if (c_arguments.TryGetValue(index.ToLower(), out command))
                return command;

            // argument not found
            throw new CommandArgumentNotFoundException(index);
        }

        /// <summary>
        /// Gets the count of values for the specified argument. 0 can mean this argument lacks any value
        /// or the argument doesn't exist in this collection
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public int GetValueCount(String index)
        {
            if (StringUtils.IsNullOrBlank(index))
                throw new ArgumentNullException("index");

            CommandValue command = null;
            // A missing switch and a switch with no values both report 0.
            if (c_arguments.TryGetValue(index.ToLower(), out command))
                return command.Count;

            // argument not found, count is 0
            return 0;
        }

        /// <summary>
        /// Gets the value for an argument as DateTime or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        /// <exception cref="InvalidCastException"/>
        public DateTime GetValueAsDateTime(String arg)
        {
            // Passes DateTime.MinValue as the default, which the overload below treats as
            // "required".
            return GetValueAsDateTime(arg, DateTime.MinValue);
        }

        /// <summary>
        /// Gets the value for an argument as DateTime or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException">Thrown if the def parameter is set to DateTime.MinValue, which is the default</exception>
        public DateTime GetValueAsDateTime(String arg, DateTime def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsDateTime;

            // MinValue acts as the marker for "no default", so a real MinValue default cannot be
            // returned.
            if (def == DateTime.MinValue)        // this is the default!
                throw new CommandArgumentNotFoundException(arg);

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as string or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public String GetValueAsString(String arg)
        {
            // A null default makes the switch required.
            return GetValueAsString(arg, (String)null);
        }

        /// <summary>
        /// Gets the value for an argument as string or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public String GetValueAsString(String arg, String def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsString;

            // Only null means "no default". An empty-string default is returned as given.
            if (def == null)
                throw new CommandArgumentNotFoundException(arg);

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as Int16 or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        /// <exception cref="InvalidCastException"/>
        public Int16 GetValueAsInt16(String arg)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            // A switch present without a value throws from ValueAsInt16, not
            // CommandArgumentNotFoundException.
            if (HaveArgument(arg))
                return this[arg].ValueAsInt16;

            throw new CommandArgumentNotFoundException(arg);
        }

        /// <summary>
        /// Gets the value for an argument as Int16 or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public Int16 GetValueAsInt16(String arg, Int16 def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            // The default applies only when the switch is absent. A present but unparsable value
            // still throws.
            if (HaveArgument(arg))
                return this[arg].ValueAsInt16;

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as Int32 or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public Int32 GetValueAsInt32(String arg)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsInt32;

            throw new CommandArgumentNotFoundException(arg);
        }

        /// <summary>
        /// Gets the value for an argument as Int32 or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public Int32 GetValueAsInt32(String arg, Int32 def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsInt32;

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as Int64 or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        /// <exception cref="InvalidCastException"/>
        public Int64 GetValueAsInt64(String arg)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsInt64;

            throw new CommandArgumentNotFoundException(arg);
        }

        /// <summary>
        /// Gets the value for an argument as Int64 or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        /// <exception cref="InvalidCastException"/>
        public Int64 GetValueAsInt64(String arg, Int64 def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsInt64;

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as Bool or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        /// <exception cref="InvalidCastException"/>
        public Boolean GetValueAsBool(String arg)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsBool;

            throw new CommandArgumentNotFoundException(arg);
        }

        /// <summary>
        /// Gets the value for an argument as Bool or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public Boolean GetValueAsBool(String arg, Boolean def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
                return this[arg].ValueAsBool;

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as an existing file or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="FileNotFoundException"/>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public String GetValueAsExistingFile(String arg)
        {
            return GetValueAsExistingFile(arg, (String)null);
        }

        /// <summary>
        /// Gets the value for an argument as an existing file or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="FileNotFoundException"/>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public String GetValueAsExistingFile(String arg, String def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
            {
                // Only the first value is used as the path.
                String fileName = GetValueAsString(arg);

                if (File.Exists(fileName))
                    return fileName;

                throw new FileNotFoundException(arg, fileName);
            }

            // The default is returned without checking that the file exists.
            if (def == null)
                throw new CommandArgumentNotFoundException(arg);

            return def;
        }

        /// <summary>
        /// Gets the value for an argument as an existing directory or throws an exception if the argument cannot be found
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <exception cref="DirectoryNotFoundException"/>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public String GetValueAsExistingDirectory(String arg)
        {
            return GetValueAsExistingDirectory(arg, (String)null);
        }

        /// <summary>
        /// Gets the value for an argument as an existing directory or returns a default value if it cannot be found
        /// </summary>
        /// <param name="value"></param>
        /// <param name="def"></param>
        /// <returns></returns>
        /// <exception cref="FileNotFoundException"/>
        /// <exception cref="CommandArgumentNotFoundException"/>
        public String GetValueAsExistingDirectory(String arg, String def)
        {
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            if (HaveArgument(arg))
            {
                String dir = GetValueAsString(arg);

                if (Directory.Exists(dir))
                    return dir;

                throw new DirectoryNotFoundException(dir);
            }

            // The default is returned without checking that the directory exists.
            if (def == null)
                throw new CommandArgumentNotFoundException(arg);

            return def;
        }

        /// <summary>
        /// Indicates whether the specified argument is stored in this collection.
        /// </summary>
        /// <param name="argument">name of argument to test</param>
        /// <returns></returns>
        public Boolean Contains(String argument)
        {
            return HaveArgument(argument);
        }

        /// <summary>
        /// Indicates whether the specified argument is stored in this collection.
        /// </summary>
        /// <param name="argument">name of argument to test</param>
        /// <returns></returns>
        public Boolean HaveArgument(String argument)
        {
            if (StringUtils.IsNullOrBlank(argument))
                throw new ArgumentNullException("argument");

            // Comparison is on the lower-cased name, matching how keys were stored.
            return c_arguments.ContainsKey(argument.ToLower());
        }

        /// <summary>
        /// Tests the specified value to see if it's an argument (started with a '-' or '/')
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        /// <remarks>it's perfectly valid for a command argument to have no starting character (-/) and thus be defined as
        /// a value to a command argument</remarks>
        public static bool IsCommand(String arg)
        {
            // Blank tokens throw, so the constructor rejects them as malformed input.
            if (StringUtils.IsNullOrBlank(arg))
                throw new ArgumentNullException("arg");

            String firstChar = StringUtils.Tight(arg).Substring(0, 1);

            // Only the first character of the tightened text decides, so "-5" is read as a switch,
            // not as a value.
            return (firstChar == "-" || firstChar == "/");
        }
        #endregion

    }
}
