/*
 * Collects checklist content in the order the checklist asks for it and writes it as plain text
 * when the view is disposed. Headers, text, hyperlinks and lists are recorded in one shared list
 * as they are created. Dispose walks that list and writes one entry per item, so it must be called
 * once all content is filled in. Button lists, text entries and password entries are handed out
 * but never recorded, so they never reach the file.
 */
namespace ConfigurationChecklist {
  using System;
  using System.IO;
  using System.Text;
  using Presentation = SourceCode.Configuration.Checklist.Presentation;
  using View = SourceCode.Configuration.Checklist.View;
  using System.Drawing;
  using System.Collections;
  using Properties = SourceCode.SetupManager.Properties;

  public class IExportView : View.IDataView, IDisposable {
    private string _filename;
    /// <summary>
    /// Holds every recorded item in creation order. Items are turned into text only in Dispose, so
    /// text set on an item after it is created is still written.
    /// </summary>
    private ArrayList _items = new ArrayList();

    public IExportView(string filename) {
      _filename = filename;
    }

    #region View.IView Members

    public Presentation.IHeader CreateHeader() {
      return CreateHeader(null);
    }

    public Presentation.IHeader CreateHeader(string text) {
      Header item = new Header(text);
      _items.Add(item);
      return item;
    }

    public Presentation.IText CreateText() {
      return CreateText(null);
    }

    public Presentation.IText CreateText(string text) {
      TextItem item = new TextItem(text);
      _items.Add(item);
      return item;
    }

    public Presentation.IHyperLink CreateLink(string url, string text) {
      Presentation.HyperLink item = new Presentation.HyperLink(url, text);
      _items.Add(item);
      return item;
    }

    /// <summary>
    /// The button list is not recorded, and its Add and Enable do nothing, so buttons never show up
    /// in the export.
    /// </summary>
    public Presentation.IButtonList CreateButtonList() {
      return new ButtonList();
    }

    public Presentation.IList CreateDataList() {
      List item = new List(false);
      _items.Add(item);
      return item;
    }

    /// <summary>
    /// Action lists are exported exactly like data lists, in the plain bullet style rather than the
    /// sequence style.
    /// </summary>
    public Presentation.IList CreateActionList() {
      return CreateDataList();
    }

    public void Dispose() {
      // The file is created or overwritten, not appended to, and is written as UTF-8.
      using(StreamWriter sw = new StreamWriter(_filename, false, Encoding.UTF8)) {
        foreach(object item in _items) {
          if(item is Presentation.IHyperLink) {
            // Hyperlinks are written from their Url and Text. For example, a url "u" with text "t"
            // becomes the line "URL u, : Text t".
            sw.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "URL {0}, : Text {1}", (item as Presentation.HyperLink).Url, (item as Presentation.HyperLink).Text));
          } else {
            // A Header or TextItem whose text is null returns null here, and WriteLine(null)
            // writes an empty line.
            sw.WriteLine(item.ToString());
          }
        }
      }
    }
    #endregion

    #region View.IDataView Members

    public Presentation.IList CreateSequenceList() {
      List item = new List(true);
      _items.Add(item);
      return item;
    }

    /// <summary>
    /// Entries are not added to _items, so whatever is typed into them is not exported.
    /// </summary>
    public Presentation.IText CreateTextEntry() {
      return new TextItem(null);
    }

    public Presentation.IText CreatePasswordEntry() {
      return new TextItem(null);
    }
    #endregion

    #region Nested classes

    private class List : Presentation.IList {
      string _bullet;

      StringBuilder _result = new StringBuilder();

      public List(bool sequence) {
        // The chosen resource string is used as a format pattern for every line, with {1} standing
        // for the entry text.
        _bullet = sequence ? Properties.Resources.Sequence : Properties.Resources.Bullet;
      }

      public void Add(string text, object key) {
        // Argument {0} is always passed as an empty string and argument {1} is the text. Each
        // entry goes on its own tab-indented line.
        _result.AppendLine("\t" + string.Format(_bullet, "", text));
      }

      /// <summary>
      /// The key, bold, color and indent arguments are ignored, so every Add overload writes the
      /// same line.
      /// </summary>
      public void Add(string text, object key, bool bold) {
        _result.AppendLine("\t" + string.Format(_bullet, "", text));
      }

      public void Add(string text, object key, Color color) {
        _result.AppendLine("\t" + string.Format(_bullet, "", text));
      }

      public void Add(string text, object key, int indent) {
        _result.AppendLine("\t" + string.Format(_bullet, "", text));
      }

      public void Add(string text, object key, Color color, int indent) {
        _result.AppendLine("\t" + string.Format(_bullet, "", text));
      }

      public override string ToString() {
        return _result.ToString();
      }
    }

    private class ButtonList : Presentation.IButtonList {
      public void Add(string text, SourceCode.Configuration.Checklist.Action click) {
      }

      public void Enable(string text, bool enabled) {
      }
    }
    private class Header : Presentation.IHeader {
      private string _text;

      public string Text {
        get { return _text; }
        set { _text = value; }
      }

      public Header(string text) {
        _text = text;
      }

      public override string ToString() {
        if(Text == null) {
          return null;
        } else {
          // Underlines the heading with one dash per character. For example, "Setup" becomes
          // "Setup", a newline, then "-----".
          return Text +
            Environment.NewLine +
            new string('-', Text.Length);
        }
      }
    }

    private class TextItem : Presentation.IText {
      private string _text;

      public string Text {
        get { return _text; }
        set { _text = value; }
      }

      public TextItem(string text) {
        _text = text;
      }

      public override string ToString() {
        if(Text == null) {
          return null;
        } else {
          return Text;
        }
      }

      #region Presentation.IText Members

      /// <summary>
      /// Color and boldness are fixed, and the setters discard what they are given, because plain
      /// text has neither.
      /// </summary>
      public Color ForeColor {
        get { return System.Drawing.Color.Black; }
        set { }
      }

      public bool IsBold {
        get { return false; }
        set { }
      }

      #endregion
    }
    #endregion
  }
}
