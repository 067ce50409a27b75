/*
 * Stand-in for Telerik's RadPdfViewer and PdfDocumentSource. Rendering PDF pages is out of reach
 * here, so the viewer only keeps its document and zoom factor, raises ScaleFactorChanged and shows
 * which document it holds; it draws no pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Documents.Fixed
{
    public class PdfDocumentSource
    {
        public Uri Uri { get; }

        public PdfDocumentSource(Uri uri)
        {
            Uri = uri;
        }
    }
}

namespace Telerik.Windows.Controls
{
    using Telerik.Windows.Documents.Fixed;

    public class RadPdfViewer : ContentControl
    {
        public static readonly DependencyProperty DocumentSourceProperty =
            DependencyProperty.Register(nameof(DocumentSource), typeof(PdfDocumentSource), typeof(RadPdfViewer),
                new PropertyMetadata(null, (d, e) => ((RadPdfViewer)d).Content = ((PdfDocumentSource)e.NewValue)?.Uri.OriginalString));
        public static readonly DependencyProperty ScaleFactorProperty =
            DependencyProperty.Register(nameof(ScaleFactor), typeof(double), typeof(RadPdfViewer),
                new PropertyMetadata(1.0, (d, e) => ((RadPdfViewer)d).ScaleFactorChanged?.Invoke(d, EventArgs.Empty)));

        public PdfDocumentSource DocumentSource
        {
            get => (PdfDocumentSource)GetValue(DocumentSourceProperty);
            set => SetValue(DocumentSourceProperty, value);
        }

        public double ScaleFactor
        {
            get => (double)GetValue(ScaleFactorProperty);
            set => SetValue(ScaleFactorProperty, value);
        }

        public event EventHandler ScaleFactorChanged;
    }
}
