/*
 * Tests for reading typed values out of a JSON-backed config, for the failures it raises, and for
 * values kept in player preferences. Config tests share one parsed "game" section built by cfg,
 * while the preference test writes through one set of handles and reads back through new ones made
 * with the same keys.
 */
using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using Xunit;

public class LibraryDataTests {
  /// <summary>
  /// Builds a fresh config on each call so no test can see changes made by another, and returns
  /// only the "game" subsection.
  /// </summary>
  static IConfig cfg() => Config.parseJson(
    @"{""game"": {""n"": 3, ""f"": 1.5, ""s"": ""x"", ""on"": true, ""u"": [1, 2], ""neg"": [1, -2],
      ""names"": [""a"", ""b""], ""r"": {""from"": -0.5, ""to"": 2}}}"
  ).getSubConfig("game");

  [Fact]
  public void configReadsTypedValuesListsAndRanges() {
    var c = cfg();
    // getFloat also accepts the integer n and yields 3f, while getInt does not accept the float f.
    Assert.Equal((3, 1.5f, 3f, "x", true), (c.getInt("n"), c.getFloat("f"), c.getFloat("n"), c.getString("s"), c.getBool("on")));
    Assert.Equal(new uint[] { 1, 2 }, c.getList("u", Config.uintParser));
    var r = c.getFRange("r");
    Assert.Equal((-0.5f, 2f), (r.from, r.to));
    // flatMap chains a second step after the string parser, so "a" becomes 1 and "b" becomes 2.
    Assert.Equal(new[] { 1, 2 }, c.getList("names", Config.stringParser.flatMap(s => F.some(s == "a" ? 1 : 2))));
  }

  [Fact]
  public void configFailsOnAMissingKeyOrAWrongType() {
    var c = cfg();
    Assert.Throws<ConfigFetchException>(() => c.getInt("missing"));
    // f holds 1.5, so reading it as an integer is a type mismatch and throws rather than rounding.
    Assert.Throws<ConfigFetchException>(() => c.getInt("f"));
    Assert.Throws<ConfigFetchException>(() => c.getString("n"));
    Assert.Throws<ConfigFetchException>(() => c.getSubConfig("n"));
    // The -2 in neg cannot be read as a uint, so the whole list read fails.
    Assert.Throws<ConfigFetchException>(() => c.getList("neg", Config.uintParser));
    // One element mapped to none ("b" here) makes the whole list read fail.
    Assert.Throws<ConfigFetchException>(() => c.getList("names", Config.stringParser.flatMap(s => s == "a" ? F.some(1) : F.none<int>())));
    Assert.Throws<ConfigFetchException>(() => c.getFRange("n"));
    Assert.Throws<ConfigFetchException>(() => Config.parseJson("{not json"));
  }

  [Fact]
  public void prefValsKeepTheirValuesThroughPlayerPrefs() {
    // A fresh Guid in each key keeps values from earlier runs out of this test.
    var k = "test|" + Guid.NewGuid();
    var p = PrefVal.player;
    p.integer(k + "i", 5, true).value = 7;
    p.boolean(k + "b", false, true).value = true;
    p.flt(k + "f", -1, false).value = 2.5f;
    var date = new DateTime(2031, 2, 3, 4, 5, 6, 789);
    p.dateTime(k + "d", new DateTime(2000, 1, 1), true).value = date;
    // Writing through the reactive view also stores the value under the preference key.
    p.integer(k + "rx", 0, true).toRxRef().value = 4;
    // Each value is read back through a newly made handle; the never-written "unset" key yields
    // its default 9.
    Assert.Equal(
      (7, true, 2.5f, date, 4, 9),
      (p.integer(k + "i", 5, true).value, p.boolean(k + "b", false, true).value, p.flt(k + "f", -1, false).value,
       p.dateTime(k + "d", new DateTime(2000, 1, 1), true).value, p.integer(k + "rx", 0, true).value,
       p.integer(k + "unset", 9, true).value)
    );
  }
}
