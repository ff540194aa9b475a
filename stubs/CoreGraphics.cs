/*
 * Stand-in for iOS's CoreGraphics, which can't run here. Nothing is painted: CGContext records
 * each call it gets, with its values, in order, so that a draw can be read back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace CoreGraphics
{
    public struct CGPoint
    {
        public nfloat X, Y;
        public CGPoint(nfloat x, nfloat y)
        {
            X = x;
            Y = y;
        }
        public override string ToString() => FormattableString.Invariant($"({X}, {Y})");
    }

    public struct CGSize
    {
        public nfloat Width, Height;
    }

    public struct CGRect
    {
        public nfloat X, Y, Width, Height;
        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
        public nfloat Top => Y;
        public nfloat Bottom => Y + Height;
        public CGSize Size => new CGSize { Width = Width, Height = Height };
        public override string ToString() => FormattableString.Invariant($"({X}, {Y}, {Width}, {Height})");
    }

    public class CGColor
    {
        /// <summary>
        /// Red, green, blue and alpha, each from 0 to 1.
        /// </summary>
        public nfloat[] Components { get; }
        public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            Components = new[] { red, green, blue, alpha };
        }
        public override string ToString() => "RGBA(" + string.Join(", ", Components.Select(c => c.ToString("0.###", CultureInfo.InvariantCulture))) + ")";
    }

    public class CGColorSpace : IDisposable
    {
        public static CGColorSpace CreateDeviceRGB() => new CGColorSpace();
        /// <summary>
        /// Does nothing here, while CoreGraphics releases the native colour space.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class CGGradient : IDisposable
    {
        public CGColor[] Colors { get; }
        /// <summary>
        /// The colour space is ignored here; CoreGraphics uses it to read the colours.
        /// </summary>
        public CGGradient(CGColorSpace colorSpace, CGColor[] colors)
        {
            Colors = colors;
        }
        public void Dispose()
        {
        }
    }

    public enum CGLineCap
    {
        Round
    }

    public enum CGGradientDrawingOptions
    {
        None
    }

    /// <summary>
    /// One recorded call: its name and its arguments.
    /// </summary>
    public class CGContextCall
    {
        public string Name { get; }
        public object[] Args { get; }
        public CGContextCall(string name, object[] args)
        {
            Name = name;
            Args = args;
        }
        public override string ToString() => Name + "(" + string.Join(", ", Args.Select(a => a is Array items ? "[" + string.Join(", ", items.Cast<object>()) + "]" : Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";
    }

    /// <summary>
    /// Paints nothing: each call is only appended with its arguments to Calls. A CoreGraphics
    /// context draws into its target instead.
    /// </summary>
    public class CGContext
    {
        public List<CGContextCall> Calls { get; } = new List<CGContextCall>();
        internal void Record(string name, params object[] args) => Calls.Add(new CGContextCall(name, args));

        public void AddRect(CGRect rect) => Record(nameof(AddRect), rect);
        public void Clip() => Record(nameof(Clip));
        public void DrawLinearGradient(CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options) => Record(nameof(DrawLinearGradient), startPoint, endPoint, gradient.Colors, options);
        public void SetLineWidth(nfloat width) => Record(nameof(SetLineWidth), width);
        public void SetLineCap(CGLineCap cap) => Record(nameof(SetLineCap), cap);
        public void AddArc(nfloat x, nfloat y, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise) => Record(nameof(AddArc), x, y, radius, startAngle, endAngle, clockwise);
        public void StrokePath() => Record(nameof(StrokePath));
        public void SaveState() => Record(nameof(SaveState));
        public void RestoreState() => Record(nameof(RestoreState));
    }
}
