/*
 * Renders the Django-style templates under web/templates: {{ value }} with HTML escaping and the
 * default and safe filters,
 * {% if %}/{% elif %}/{% else %}, {% for x in list %}/{% empty %}, {% extends %} with {% block %},
 * {% include %}, {% static %} and {% load %}. Values are looked up with dots through
 * dictionaries, lists and properties; a name that is not found renders as nothing.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

namespace SmartDoorWeb.lib.Django;

/// <summary>
/// Parse turns a template into a node tree that is cached by name. RenderTemplate then walks that
/// tree with a list of scopes, innermost first, and a map of block overrides gathered through
/// extends.
/// </summary>
public sealed class TemplateEngine
{
    private abstract record Node;
    private sealed record TextNode(string Text) : Node;
    private sealed record VarNode(string Expression) : Node;
    /// <summary>
    /// For an if, Body is the first branch and Branches lists every branch with its condition. For
    /// a for, Branches holds the empty body.
    /// </summary>
    private sealed record TagNode(string Name, string Args, List<Node> Body) : Node
    {
        public List<(string Condition, List<Node> Body)> Branches { get; } = [];
    }

    /// <summary>
    /// The capturing group makes Split keep each tag as its own piece between the text pieces. The
    /// lazy match with Singleline lets a tag span lines and end at its first closing pair.
    /// </summary>
    private static readonly Regex Tokens = new(@"(\{\{.*?\}\}|\{%.*?%\}|\{#.*?#\})", RegexOptions.Singleline);
    private readonly IFileProvider _templates;
    // The templates are embedded in the assembly and never change, so each is parsed once.
    private readonly ConcurrentDictionary<string, List<Node>> _parsed = new();

    public TemplateEngine(IFileProvider templates)
    {
        _templates = templates;
    }

    public IResult RenderPage(string name, Dictionary<string, object> context)
        => Results.Content(Render(name, context), "text/html; charset=utf-8");

    public string Render(string name, Dictionary<string, object> context)
    {
        var output = new StringBuilder();
        // The caller's context is the only scope at the start, and there are no block overrides
        // yet.
        RenderTemplate(name, [context], [], output);
        return output.ToString();
    }

    private void RenderTemplate(string name, List<IDictionary<string, object?>> scopes, Dictionary<string, List<Node>> blocks, StringBuilder output)
    {
        // GetOrAdd parses a template on first use. Two first calls at the same time may both
        // parse, but only one list is kept.
        List<Node> nodes = _parsed.GetOrAdd(name, Parse);
        // Only the presence of an extends tag is tested; in a child, only its blocks reach the
        // output.
        var extends = nodes.OfType<TagNode>().FirstOrDefault(n => n.Name == "extends");
        if (extends == null)
        {
            RenderNodes(nodes, scopes, blocks, output);
            return;
        }
        // The child's blocks are collected first, so they win over the parent's.
        CollectBlocks(nodes, blocks);
        // The parent gets the same scopes and the enlarged blocks. Each level of a chain adds only
        // the names not already set.
        RenderTemplate(Unquote(extends.Args), scopes, blocks, output);
    }

    private static void CollectBlocks(List<Node> nodes, Dictionary<string, List<Node>> blocks)
    {
        foreach (var tag in nodes.OfType<TagNode>())
        {
            // Nested blocks are collected too, and TryAdd keeps the first body found for each
            // name.
            if (tag.Name == "block") blocks.TryAdd(tag.Args, tag.Body);
            CollectBlocks(tag.Body, blocks);
        }
    }

    private List<Node> Parse(string name)
    {
        var file = _templates.GetFileInfo(name);
        // A missing template throws, and nothing is cached, so the next render tries again.
        if (!file.Exists) throw new FileNotFoundException("Template not found: " + name);
        string text;
        using (var reader = new StreamReader(file.CreateReadStream())) text = reader.ReadToEnd();

        var root = new TagNode("", "", []);
        var stack = new Stack<TagNode>();
        stack.Push(root);
        List<Node> current = root.Body;
        foreach (string token in Tokens.Split(text))
        {
            // Comments are dropped.
            if (token.StartsWith("{#")) continue;
            if (token.StartsWith("{{"))
            {
                // token[2..^2] strips the braces. Filters stay in the expression for RenderValue
                // to handle.
                current.Add(new VarNode(token[2..^2].Trim()));
                continue;
            }
            if (!token.StartsWith("{%"))
            {
                // Split yields empty strings between adjacent tags; these are skipped.
                if (token.Length > 0) current.Add(new TextNode(token));
                continue;
            }
            string content = token[2..^2].Trim();
            int space = content.IndexOf(' ');
            // The first word is the tag and the rest are its arguments: "for p in people" gives
            // tag "for" and args "p in people".
            string tag = space < 0 ? content : content[..space];
            string args = space < 0 ? "" : content[(space + 1)..].Trim();
            switch (tag)
            {
                case "if":
                case "for":
                case "block":
                    var node = new TagNode(tag, args, []);
                    // The if's own body becomes its first branch, tested with the if's condition.
                    if (tag == "if") node.Branches.Add((args, node.Body));
                    current.Add(node);
                    stack.Push(node);
                    current = node.Body;
                    break;
                case "elif":
                case "else":
                case "empty":
                    // The following tokens go into a new list, registered as a branch of the
                    // innermost open tag. else and empty get an empty condition; for a for loop,
                    // empty becomes Branches[0].
                    current = [];
                    stack.Peek().Branches.Add((tag == "elif" ? args : "", current));
                    break;
                case "endif":
                case "endfor":
                case "endblock":
                    stack.Pop();
                    // After a tag closes, output continues in the parent's last branch if it has
                    // branches, and in its body otherwise. Text after a nested tag inside an else
                    // therefore stays in the else.
                    current = stack.Peek().Branches.Count > 0 ? stack.Peek().Branches[^1].Body : stack.Peek().Body;
                    break;
                case "load":
                    break;
                default:
                    // Tags without an end tag, such as extends, include and static, become leaf
                    // nodes. Names not handled in RenderNodes output nothing.
                    current.Add(new TagNode(tag, args, []));
                    break;
            }
        }
        return root.Body;
    }

    private void RenderNodes(List<Node> nodes, List<IDictionary<string, object?>> scopes, Dictionary<string, List<Node>> blocks, StringBuilder output)
    {
        foreach (Node node in nodes)
        {
            switch (node)
            {
                case TextNode text:
                    output.Append(text.Text);
                    break;
                case VarNode variable:
                    output.Append(RenderValue(variable.Expression, scopes));
                    break;
                case TagNode { Name: "block" } block:
                    // A body collected from a child wins; otherwise the block renders its own
                    // content.
                    RenderNodes(blocks.TryGetValue(block.Args, out var body) ? body : block.Body, scopes, blocks, output);
                    break;
                case TagNode { Name: "if" } condition:
                    // Branches are tried in order, and only the first true one renders. An empty
                    // test is the else branch.
                    foreach (var (test, branch) in condition.Branches)
                    {
                        if (test == "" || IsTrue(Evaluate(test, scopes)))
                        {
                            RenderNodes(branch, scopes, blocks, output);
                            break;
                        }
                    }
                    break;
                case TagNode { Name: "for" } loop:
                    RenderFor(loop, scopes, blocks, output);
                    break;
                case TagNode { Name: "include" } include:
                    // The included template gets a copy of blocks, so blocks it collects stay out
                    // of the caller's map. It shares the current scopes, including loop variables.
                    RenderTemplate(Unquote(include.Args), scopes, new Dictionary<string, List<Node>>(blocks), output);
                    break;
                case TagNode { Name: "static" } file:
                    // The URL is built by adding the prefix only, with no encoding.
                    output.Append("/static/").Append(Unquote(file.Args));
                    break;
            }
        }
    }

    private void RenderFor(TagNode loop, List<IDictionary<string, object?>> scopes, Dictionary<string, List<Node>> blocks, StringBuilder output)
    {
        // Expects "name in expression"; the part after "in" is resolved in the current scopes.
        var match = Regex.Match(loop.Args, @"^(\w+)\s+in\s+(.+)$");
        object? value = Resolve(match.Groups[2].Value, scopes);
        // Strings are not iterated character by character, and a value that is not enumerable
        // gives no items.
        List<object?> items = value is IEnumerable list and not string ? list.Cast<object?>().ToList() : [];
        // The empty branch renders only when there are no items and the branch exists.
        if (items.Count == 0 && loop.Branches.Count > 0) RenderNodes(loop.Branches[0].Body, scopes, blocks, output);
        foreach (object? item in items)
        {
            // Each item gets a new innermost scope holding the loop variable. It hides an outer
            // value of the same name only inside the body.
            RenderNodes(loop.Body, [new Dictionary<string, object?> { [match.Groups[1].Value] = item }, .. scopes], blocks, output);
        }
    }

    private static string RenderValue(string expression, List<IDictionary<string, object?>> scopes)
    {
        // The first part is the value, and each later part is a filter with an optional argument
        // after ':'.
        string[] parts = expression.Split('|');
        object? value = Resolve(parts[0].Trim(), scopes);
        bool safe = false;
        foreach (string filter in parts.Skip(1).Select(p => p.Trim()))
        {
            int colon = filter.IndexOf(':');
            string name = colon < 0 ? filter : filter[..colon];
            if (name == "safe") safe = true;
            else if (name == "default" && !IsTrue(value)) value = Resolve(filter[(colon + 1)..], scopes);
        }
        // The output is HTML-encoded unless safe appears anywhere in the filter chain.
        return safe ? Text(value) : WebUtility.HtmlEncode(Text(value));
    }

    /// <summary>
    /// Booleans print as True and False, and numbers use the invariant culture.
    /// </summary>
    private static string Text(object? value) => value switch
    {
        null => "",
        bool b => b ? "True" : "False",
        _ => Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? ""
    };

    /// <summary>Conditions with or, and, not, == and !=, as Django reads them.</summary>
    private static object? Evaluate(string condition, List<IDictionary<string, object?>> scopes)
    {
        // or is split first and so binds loosest, then and: "a and b or c" is read as (a and b) or
        // c.
        string[] any = Regex.Split(condition, @"\s+or\s+");
        if (any.Length > 1) return any.Any(c => IsTrue(Evaluate(c, scopes)));
        string[] all = Regex.Split(condition, @"\s+and\s+");
        if (all.Length > 1) return all.All(c => IsTrue(Evaluate(c, scopes)));
        condition = condition.Trim();
        // not applies to everything after it in this part, which is evaluated recursively.
        if (condition.StartsWith("not ")) return !IsTrue(Evaluate(condition[4..], scopes));
        var compare = Regex.Match(condition, @"^(.+?)\s*(==|!=)\s*(.+)$");
        if (!compare.Success) return Resolve(condition, scopes);
        // Both sides are compared as their rendered text, so 1 == "1" is true.
        bool equal = Text(Resolve(compare.Groups[1].Value, scopes)) == Text(Resolve(compare.Groups[3].Value, scopes));
        return compare.Groups[2].Value == "==" ? equal : !equal;
    }

    /// <summary>
    /// Null, false, "", zero int, long or double, and empty collections are false. Any other value,
    /// including other number types, counts as true.
    /// </summary>
    private static bool IsTrue(object? value) => value switch
    {
        null => false,
        bool b => b,
        string s => s.Length > 0,
        int i => i != 0,
        long l => l != 0,
        double d => d != 0,
        ICollection c => c.Count > 0,
        _ => true
    };

    private static object? Resolve(string expression, List<IDictionary<string, object?>> scopes)
    {
        expression = expression.Trim();
        // Quoted text is a literal, digits parse as an int, and True, False and None are
        // constants; only other text is looked up as a name.
        if (expression.Length >= 2 && (expression[0] == '"' || expression[0] == '\'')) return Unquote(expression);
        if (int.TryParse(expression, out int number)) return number;
        if (expression == "True") return true;
        if (expression == "False") return false;
        if (expression == "None") return null;

        string[] path = expression.Split('.');
        object? value = null;
        bool found = false;
        // Scopes are searched innermost first, and the first one holding the name wins, even when
        // its value is null.
        foreach (var scope in scopes)
        {
            if (scope.TryGetValue(path[0], out value))
            {
                found = true;
                break;
            }
        }
        // An unknown name gives null, which renders as nothing.
        if (!found) return null;
        foreach (string key in path.Skip(1))
        {
            // Each later part indexes a dictionary by key or a list by number, or otherwise reads
            // a public property, as in "user.groups.0.name". After any miss, null carries through
            // the rest of the path.
            value = value switch
            {
                null => null,
                IDictionary<string, object?> d => d.TryGetValue(key, out var v) ? v : null,
                IList list when int.TryParse(key, out int index) => index < list.Count ? list[index] : null,
                _ => value.GetType().GetProperty(key)?.GetValue(value)
            };
        }
        return value;
    }

    private static string Unquote(string text)
    {
        text = text.Trim();
        // Only the first character is checked, so both the leading quote and the last character
        // are removed.
        return text.Length >= 2 && (text[0] == '"' || text[0] == '\'') ? text[1..^1] : text;
    }
}
