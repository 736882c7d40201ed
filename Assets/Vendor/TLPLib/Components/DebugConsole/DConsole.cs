using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  /// <summary>
  /// The debug console: on each show, onShow lets the code register named commands, which can then
  /// be listed and run by name.
  /// </summary>
  public class DConsole {
    public static readonly DConsole instance = new DConsole();

    public event Action<DConsole> onShow;
    readonly Dictionary<string, Func<object>> commands = new Dictionary<string, Func<object>>();

    public DConsoleRegistrar registrarFor(string prefix) => new DConsoleRegistrar(this, prefix);

    internal void add(string name, Func<object> run) => commands[name] = run;

    /// <summary>Opens the console: lets onShow register the commands and prints their names.</summary>
    public IReadOnlyList<string> show() {
      commands.Clear();
      onShow?.Invoke(this);
      foreach (var name in commands.Keys) Debug.Log("console: " + name);
      return commands.Keys.ToList();
    }

    /// <summary>Runs a command of the open console (opening it first if it isn't) and prints its result.</summary>
    public bool run(string name) {
      if (commands.Count == 0) show();
      if (!commands.TryGetValue(name, out var cmd)) {
        Debug.Log("console: no command " + name);
        return false;
      }
      Debug.Log($"console: {name} -> {cmd()}");
      return true;
    }
  }

  public class DConsoleRegistrar {
    readonly DConsole console;
    readonly string prefix;

    public DConsoleRegistrar(DConsole console, string prefix) {
      this.console = console;
      this.prefix = prefix;
    }

    public void register<A>(string name, Func<A> run) => console.add(prefix + "/" + name, () => run());
  }
}
