using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game as the example does, in a fresh save folder, with the game's statics put back as at load.
public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "blocks-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("BLOCKS_SAVE_DIR", SaveDir);
        Environment.SetEnvironmentVariable("BLOCKS_LANG", null);
        FrameRunner.Reset();
        ResetStatics(typeof(AppInitializer).Assembly);
    }

    public void Dispose()
    {
        FrameRunner.Reset();
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }

    // Every static field back to its default, then each static constructor again.
    static void ResetStatics(Assembly asm)
    {
        var types = asm.GetTypes().Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters).ToList();
        // Closed generic bases (ManagerBase<AudioManager> ...) hold statics too.
        foreach (var t in types.ToList())
            for (var b = t.BaseType; b != null && b.Assembly == asm; b = b.BaseType)
                if (b.IsGenericType && !types.Contains(b)) types.Add(b);
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (var t in types)
            foreach (var f in t.GetFields(all).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        // TypeInitializer.Invoke does not run a static constructor again; a call from a DynamicMethod does.
        foreach (var cctor in types.Select(t => t.TypeInitializer).Where(c => c != null))
        {
            var dm = new DynamicMethod("cctor", null, Type.EmptyTypes, cctor.DeclaringType.Module, true);
            var il = dm.GetILGenerator();
            il.Emit(OpCodes.Call, cctor);
            il.Emit(OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }
    }

    protected static void Boot() => Host.Start();

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Execute(c);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static bool Logged(string fragment) => FrameRunner.Lines.Any(l => l.Contains(fragment));

    protected static void ClearLog() => FrameRunner.Lines.Clear();
}
