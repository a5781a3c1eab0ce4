/*
 * Each Add appends a line carrying a key; the overloads also choose bold, colour or indent.
 */
using System.Drawing;

namespace SourceCode.Configuration.Checklist.Presentation
{
    public interface IList
    {
        void Add(string text, object key);

        void Add(string text, object key, bool bold);

        void Add(string text, object key, Color color);

        void Add(string text, object key, int indent);

        void Add(string text, object key, Color color, int indent);
    }
}
