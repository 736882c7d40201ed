/*
 * Reads typed settings out of JSON text. parseJson checks that the root is an object and wraps it
 * as an IConfig, whose getters look up a key and run a parser on the node. Parsers return None for
 * a node of the wrong kind, and the lookup turns that None into a ConfigFetchException. Nested
 * objects become child configs that carry a dotted path prefix, so each error names the full key.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>Typed lookups in a JSON object; each throws ConfigFetchException on a missing key or a wrong type.</summary>
  public interface IConfig {
    string getString(string key);
    int getInt(string key);
    uint getUInt(string key);
    float getFloat(string key);
    bool getBool(string key);
    IConfig getSubConfig(string key);
    List<A> getList<A>(string key, Config.Parser<A> parser);
    FRange getFRange(string key);
  }

  public class ConfigFetchException : Exception {
    public ConfigFetchException(string message) : base(message) {}
  }

  public static class Config {
    /// <summary>Turns one JSON node into an A, or None when the node doesn't fit.</summary>
    public delegate Option<A> Parser<A>(JsonElement node);

    public static readonly Parser<string> stringParser =
      n => n.ValueKind == JsonValueKind.String ? F.some(n.GetString()) : F.none<string>();
    /// <summary>
    /// TryGetInt32 rejects fractions and values outside the int range, so 1.5 or 3000000000 fail.
    /// </summary>
    static readonly Parser<int> intParser =
      n => n.ValueKind == JsonValueKind.Number && n.TryGetInt32(out var v) ? F.some(v) : F.none<int>();
    /// <summary>
    /// Negative numbers fail here as well.
    /// </summary>
    public static readonly Parser<uint> uintParser =
      n => n.ValueKind == JsonValueKind.Number && n.TryGetUInt32(out var v) ? F.some(v) : F.none<uint>();
    static readonly Parser<float> floatParser =
      n => n.ValueKind == JsonValueKind.Number ? F.some(n.GetSingle()) : F.none<float>();
    static readonly Parser<bool> boolParser =
      n => n.ValueKind == JsonValueKind.True || n.ValueKind == JsonValueKind.False ? F.some(n.GetBoolean()) : F.none<bool>();

    /// <summary>
    /// Chains a check or conversion onto a parser, such as a uint parser followed by a check that
    /// returns None for 0.
    /// </summary>
    public static Parser<B> flatMap<A, B>(this Parser<A> p, Func<A, Option<B>> f) => n => p(n).flatMap(f);

    /// <summary>The config of a JSON text whose root is an object.</summary>
    public static IConfig parseJson(string json) {
      JsonElement root;
      try { root = JsonSerializer.Deserialize<JsonElement>(json); }
      catch (JsonException e) { throw new ConfigFetchException("not JSON: " + e.Message); }
      if (root.ValueKind != JsonValueKind.Object) throw new ConfigFetchException("the root is not an object");
      return new JsonConfig(root, "");
    }

    class JsonConfig : IConfig {
      readonly JsonElement obj;
      readonly string scope;

      public JsonConfig(JsonElement obj, string scope) {
        this.obj = obj;
        this.scope = scope;
      }

      A get<A>(string key, Parser<A> parser) {
        if (!obj.TryGetProperty(key, out var node)) throw new ConfigFetchException($"'{scope}{key}' is missing");
        // scope is this object's dotted prefix, such as "iap.", so a missing noAdsSku is reported
        // as 'iap.noAdsSku'.
        return parse(scope + key, node, parser);
      }

      static A parse<A>(string path, JsonElement node, Parser<A> parser) {
        // Option enumerates its single value, so a Some returns here and a None falls through to
        // the throw.
        foreach (var a in parser(node)) return a;
        throw new ConfigFetchException($"'{path}' is not a {typeof(A).Name}: {node.GetRawText()}");
      }

      public string getString(string key) => get(key, stringParser);
      public int getInt(string key) => get(key, intParser);
      public uint getUInt(string key) => get(key, uintParser);
      public float getFloat(string key) => get(key, floatParser);
      public bool getBool(string key) => get(key, boolParser);

      public IConfig getSubConfig(string key) => get(key, n =>
        n.ValueKind == JsonValueKind.Object ? F.some<IConfig>(new JsonConfig(n, scope + key + ".")) : F.none<IConfig>()
      );

      public List<A> getList<A>(string key, Parser<A> parser) {
        var arr = get(key, n => n.ValueKind == JsonValueKind.Array ? F.some(n) : F.none<JsonElement>());
        var list = new List<A>();
        // list.Count equals this element's index, because each earlier element was either added or
        // the loop already threw. A bad third item is therefore reported as key[2], and one bad
        // item fails the whole list.
        foreach (var n in arr.EnumerateArray()) list.Add(parse($"{scope}{key}[{list.Count}]", n, parser));
        return list;
      }

      // Written as {"from": a, "to": b}.
      public FRange getFRange(string key) {
        var c = getSubConfig(key);
        return new FRange(c.getFloat("from"), c.getFloat("to"));
      }
    }
  }
}
