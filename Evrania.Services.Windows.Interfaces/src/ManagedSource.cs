/*
 * A sender rule entry: the from and to addresses, a type kept as a string, a message token and a
 * trusted flag. BlockType reads and writes that string through ParseType and the static ToString,
 * so only the string is serialized, and an unrecognised string reads back as Unknown. Source names
 * the list an entry belongs to, and equality and hashing use only From, the parsed BlockType and
 * Token.
 */
namespace Evrania.Services.Windows.Interfaces.Data {
  using System;
  using System.Runtime.Serialization;
  using System.Text;

  [DataContract]
  public class ManagedSource : IEquatable<ManagedSource> {
    public ManagedSource() {
    }
    /// <summary>
    /// Rejects null arguments but accepts empty strings; the type string is stored as given, not
    /// normalized.
    /// </summary>
    public ManagedSource(int itemId, string from, string to, string blockType) {
      if (from == null) {
        throw new ArgumentNullException("from");
      }

      if (to == null) {
        throw new ArgumentNullException("to");
      }

      if (blockType == null) {
        throw new ArgumentNullException("blockType");
      }

      this.ItemId = itemId;
      this.From = from;
      this.To = to;
      this.BlockTypeString = blockType;
    }

    public ManagedSource(string from, BlockType blockType) {
      if (from == null) {
        throw new ArgumentNullException("from");
      }

      this.From = from;
      this.BlockType = blockType;
    }

    public ManagedSource(string token, string from, BlockType blockType)
      : this(from, blockType) {
      this.Token = token;
    }

    /// <summary>
    /// Unlike the other overloads, this one also rejects empty or whitespace addresses, still with
    /// ArgumentNullException. BlockTypeString is left null, so BlockType reads Unknown.
    /// </summary>
    public ManagedSource(string from, string to, bool isTrusted) {
      if (string.IsNullOrWhiteSpace(from)) {
        throw new ArgumentNullException("from");
      }

      if (string.IsNullOrWhiteSpace(to)) {
        throw new ArgumentNullException("to");
      }

      this.From = from;
      this.To = to;
      this.IsTrusted = isTrusted;
    }

    [DataMember(Name = "itemid")]
    public int ItemId { get; set; }

    [DataMember(Name = "id")]
    public string Id { get; set; }

    [DataMember(Name = "from")]
    public string From { get; set; }

    [DataMember(Name = "to")]
    public string To { get; set; }

    /// <summary>
    /// Not a data member: it is parsed again from BlockTypeString on each read, and setting Unknown
    /// stores "unknown".
    /// </summary>
    public BlockType BlockType {
      get { return ParseType(BlockTypeString); }
      set { BlockTypeString = ToString(value); }
    }

    [DataMember(Name = "mtoken")]
    public string Token { get; set; }

    [DataMember(Name = "type")]
    public string BlockTypeString { get; set; }

    [DataMember(Name = "trusted")]
    public bool IsTrusted { get; set; }

    // The lists an entry can come from, as the UI names them: the sender lists by their type strings, and the
    // trusted senders.
    public const string BLOCKED_SOURCE = "blocked";
    public const string PERMITTED_SOURCE = "permitted";
    public const string AUTO_PERMITTED_SOURCE = "auto";
    public const string TRUSTED_SOURCE = "trusted";
    public const string WOULD_HAVE_BEEN_BLOCKED_SOURCE = "wouldHaveBeenBlocked";

    /// <summary>
    /// Not a data member: the list the entry comes from, TRUSTED_SOURCE for a trusted sender, else its type string.
    /// </summary>
    public string Source {
      // A stored type of "manual" reads as ManualPermitted, so Source gives "permitted"; an
      // unrecognised type gives "unknown".
      get { return IsTrusted ? TRUSTED_SOURCE : ToString(BlockType); }
    }

    /// <summary>
    /// Not a data member: who added a permitted entry. The service reports none, so it reads None.
    /// </summary>
    public ManagedSubSource SubSource { get; set; }

    public bool Equals(ManagedSource other) {
      if (other == null) {
        return false;
      }

      // Compares the parsed type, so entries stored as "manual" and as "permitted" are equal; To,
      // Id, ItemId and IsTrusted are ignored.
      return this.From == other.From && this.BlockType == other.BlockType && this.Token == other.Token;
    }

    public override bool Equals(object obj) {
      if (obj == null) {
        return false;
      }

      if (obj == this) {
        return true;
      }

      // Requires an exact type match, so an instance of a derived type is unequal through this
      // overload even where the typed overload would accept it.
      if (obj.GetType() != this.GetType()) {
        return false;
      }

      return this.Equals(obj as ManagedSource);
    }

    public override int GetHashCode() {
      // Null parts count as 1 so the product is always defined; it uses the same three values as
      // Equals, so equal entries get equal hashes.
      return (this.From == null ? 1 : this.From.GetHashCode()) * (this.Token == null ? 1 : this.Token.GetHashCode()) * this.BlockType.GetHashCode();
    }

    public override string ToString() {
      // Builds text such as "from a@x to b@y (ManualBlocked) mtoken t". The type shows the enum
      // name, not the stored string, and an empty From leaves a leading space.
      var stringRepresentation = new StringBuilder();

      // From
      if (!string.IsNullOrEmpty(this.From)) {
        stringRepresentation.Append("from " + this.From);
      }

      // To
      if (!string.IsNullOrEmpty(this.To)) {
        stringRepresentation.Append(" to " + this.To);
      }

      // Type
      stringRepresentation.Append(" (" + this.BlockType.ToString() + ")");

      // Mtoken
      if (!string.IsNullOrEmpty(this.Token)) {
        stringRepresentation.Append(" mtoken " + this.Token);
      }

      return stringRepresentation.ToString();
    }

    public static BlockType ParseType(string type) {
      if (!string.IsNullOrWhiteSpace(type)) {
        if (type.Equals("auto", StringComparison.OrdinalIgnoreCase)) {
          return BlockType.Auto;
        }

        if (type.Equals("blocked", StringComparison.OrdinalIgnoreCase)) {
          return BlockType.ManualBlocked;
        }

        // Matching ignores case; "manual" is accepted as another name for permitted, while
        // ToString only ever writes "permitted".
        if (type.Equals("permitted", StringComparison.OrdinalIgnoreCase) || type.Equals("manual", StringComparison.OrdinalIgnoreCase)) {
          return BlockType.ManualPermitted;
        }

        if (type.Equals("whiteList", StringComparison.OrdinalIgnoreCase)) {
          return BlockType.WhiteList;
        }
      }

      // Null, whitespace and any other string, including "unknown", give Unknown.
      return BlockType.Unknown;
    }

    public static string ToString(BlockType type) {
      switch (type) {
        case BlockType.Auto:
          return "auto";

        case BlockType.ManualBlocked:
          return "blocked";

        case BlockType.ManualPermitted:
          return "permitted";

        case BlockType.WhiteList:
          return "whiteList";

        default:
          return "unknown";
      }
    }
  }

  /// <summary>
  /// Who added a permitted sender entry.
  /// </summary>
  public enum ManagedSubSource {
    None,
    RecipientEnterprise
  }
}
