// Stand-in for xLua, not xLua: a LuaEnv whose Lua runs on MoonSharp; require asks the loaders added
// with AddLoader, in their order, and print goes to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Loaders;

namespace XLua
{
    /// <summary>Keeps a member from Lua's generated bindings.</summary>
    public class BlackListAttribute : Attribute { }

    public class LuaEnv
    {
        public delegate byte[] CustomLoader(ref string filepath);

        private readonly List<CustomLoader> _loaders = new List<CustomLoader>();
        private readonly Script _script = new Script();

        static LuaEnv()
        {
            // MoonSharp takes the engine's stand-in types for the engine and tries its asset loader,
            // which has nothing to load here: its one-time complaint is kept off the console.
            var console = Console.Out;
            Console.SetOut(TextWriter.Null);
            try { RuntimeHelpers.RunClassConstructor(typeof(Script).TypeHandle); }
            finally { Console.SetOut(console); }
        }

        public LuaEnv()
        {
            _script.Options.DebugPrint = Console.WriteLine;
            _script.Options.ScriptLoader = new Loader(_loaders);
        }

        public void AddLoader(CustomLoader loader) => _loaders.Add(loader);

        public void DoString(string chunk, string chunkName = "chunk") => _script.DoString(chunk, null, chunkName);

        private class Loader : IScriptLoader
        {
            private readonly List<CustomLoader> _loaders;
            public Loader(List<CustomLoader> loaders) { _loaders = loaders; }

            public string ResolveModuleName(string modname, Table globalContext) => modname;
            public string ResolveFileName(string filename, Table globalContext) => filename;

            public object LoadFile(string file, Table globalContext)
            {
                foreach (var loader in _loaders)
                {
                    string path = file;
                    byte[] bytes = loader(ref path);
                    if (bytes != null) return Encoding.UTF8.GetString(bytes);
                }
                throw new ScriptRuntimeException("module '" + file + "' not found");
            }
        }
    }
}
