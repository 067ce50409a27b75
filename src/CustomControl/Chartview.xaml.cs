/*
 * Renders an equalizer editor for the bound EQModel and writes mouse and key edits back into it.
 * Each render recomputes the layout from the current size and draws the dB/frequency grid into the
 * control itself. It then builds the response curve, band markers and filter badges into a bitmap
 * shown by imageControl. Input handlers hit-test against rectangles saved by the last render, and
 * PEQ_N is the selection shared by drawing and input. Spectrum frames from the event aggregator
 * become bars in a second bitmap on the strips image, which sits under the curve.
 */
using BlankApp.Common;
using BlankApp.Events;
using BlankApp.Models;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BlankApp.CustomControl
{
    /// <summary>
    /// Chartview.xaml 的交互逻辑
    /// </summary>
    public partial class Chartview : UserControl
    {
        #region 依赖属性

        /// <summary>
        /// Bound model holding the bands (GFQT, AmountOfDot), the filter corners L_VAL/H_VAL and
        /// their type indices. Replacing it triggers a redraw and focus through
        /// OnEQParamPropertyChanged. OnRender reads it without a null check, so it must be set
        /// before the control is first rendered.
        /// </summary>
        public static readonly DependencyProperty EQParamProperty =
            DependencyProperty.Register("EQParam", typeof(EQModel), typeof(Chartview), new PropertyMetadata(null, OnEQParamPropertyChanged));

        public EQModel EQParam
        {
            get { return (EQModel)GetValue(EQParamProperty); }
            set { SetValue(EQParamProperty, value); }
        }

        /// <summary>
        /// Selected marker: -1 means none, 0..AmountOfDot-1 a band, 100 the HPF badge (L_VAL) and
        /// 200 the LPF badge (H_VAL). The default 100 means the HPF badge starts selected. Changing
        /// it runs the same callback as EQParam, so every selection change redraws.
        /// </summary>
        public static readonly DependencyProperty PEQ_NProperty
           = DependencyProperty.Register("PEQ_N", typeof(int), typeof(Chartview), new PropertyMetadata(100, OnEQParamPropertyChanged));
        public int PEQ_N
        {
            get { return (int)GetValue(PEQ_NProperty); }
            set { SetValue(PEQ_NProperty, value); }
        }
        #endregion
        /// <summary>
        /// Integer position of the first visible curve point ShowChart accepts. ShowChart resets
        /// both to -1 on each pass and uses X0 &gt;= viewX to tell whether the curve has started
        /// inside the grid.
        /// </summary>
        public int X0 { get; private set; }
        public int Y0 { get; private set; }

        /// <summary>
        /// Resolved from App.DefaultContainer in the constructor and used for the three
        /// subscriptions made there.
        /// </summary>
        public IEventAggregator Aggregator { get; }


        /// <summary>
        /// Layout values in device-independent pixels. They start at 5 and are overwritten by
        /// InitializePainter on every render; DrawGradientStrips treats viewtotalH == 5 as not yet
        /// laid out. viewX/viewY is the grid's top-left and viewtotalW/viewtotalH its size.
        /// MaxX/MaxY are its right and bottom edges, signleHeight is pixels per dB and signleWith
        /// is pixels per unit of natural log of frequency.
        /// </summary>
        double startX = 5, startY = 5, //坐标起始位置
            viewX = 5, viewY = 5,//表格起始位置
            viewtotalW = 5, viewtotalH = 5,//表格大小
            MaxX = 5,
            signleHeight = 5, signleWith = 5, Starting = 5,
            MaxY = 5;
        /// <summary>
        /// maxdb and mindb fix the vertical range to +12..-24 dB, 36 dB in total. The PIDDING
        /// values are the margins left, right, top and bottom of the grid.
        /// </summary>
        short maxdb = 12, mindb = -24, PIDDINGXL = 30, PIDDINGXR = 15, PIDDINGYU = 10, PIDDINGYD = 15;
        /// <summary>
        /// Extra margins, each subtracted twice from the grid width or height in InitializePainter.
        /// </summary>
        short DEFINEX = 5, DEFINEY = 5; //7k V 标记增加宽度
        double textSize = 11;
        /// <summary>
        /// Wires mouse and key handling, then subscribes to the sound, spectrum-visibility and
        /// redraw events. Each event handler checks EQParam.Name, so only a view whose model name
        /// contains the event's module name reacts. The ShowSpectrum overload used for each event
        /// is picked by that event's payload type.
        /// </summary>
        public Chartview()
        {
            InitializeComponent();
            this.MouseDown += Chartview_MouseDown;
            this.MouseUp += Chartview_MouseUp;
            this.MouseMove += Chartview_MouseMove;
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
            Aggregator.GetEvent<UpdateSoundViewEvent>().Subscribe(UpdateSoundView);
            Aggregator.GetEvent<ShowSpectrumEvent>().Subscribe(ShowSpectrum);
            Aggregator.GetEvent<UpdateChatViewEvent>().Subscribe(ShowSpectrum);
            PreviewKeyDown += Chartview_PreviewKeyDown;

            IsVisibleChanged += Chartview_IsVisibleChanged;
        }

        /// <summary>
        /// Any show or hide drops the selection and keyboard focus, so arrow keys cannot edit a
        /// band that is no longer shown as selected. Setting PEQ_N also redraws through its
        /// property callback.
        /// </summary>
        private void Chartview_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PEQ_N = -1;
            Keyboard.ClearFocus();
        }

        /// <summary>
        /// Arrow keys step the selected band through the value tables. Up/Down move Gain one entry
        /// from its closest entry in EQ_GainTab, and Left/Right move Freq one entry in FreqTable.
        /// Each handled key is marked Handled so the key event is not routed further.
        /// </summary>
        private void Chartview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Skips when nothing is selected (-1) or PEQ_N exceeds AmountOfDot. The filter badges
            // 100 and 200 are skipped this way whenever AmountOfDot is below them.
            if (PEQ_N > EQParam.AmountOfDot || PEQ_N < 0)
                return;
            switch (e.Key)
            {
                case Key.Up:
                    // Steps only while Gain is under the +12 dB top of the grid. The new value is
                    // read from the table rather than incremented, so keyboard gains land on table
                    // entries.
                    if (EQParam.GFQT[PEQ_N].Gain < 12)
                    {
                        int index = GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Gain, ValuesTab.EQ_GainTab);
                        index = index + 1;
                        EQParam.GFQT[PEQ_N].Gain = (float)ValuesTab.EQ_GainTab[index];
                    }
                    e.Handled = true;
                    break;
                case Key.Down:
                    if (EQParam.GFQT[PEQ_N].Gain > -24)
                    {
                        int index = GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Gain, ValuesTab.EQ_GainTab);
                        index = index - 1;
                        EQParam.GFQT[PEQ_N].Gain = (float)ValuesTab.EQ_GainTab[index];
                    }
                    e.Handled = true;
                    break;
                case Key.Left:
                    // Left/Right act only while Freq is above 20 Hz or below 20200 Hz. The chosen
                    // FreqTable entry is divided by 10 before use as a frequency, as everywhere in
                    // this control, and set_PEQ_F then clamps it.
                    if (EQParam.GFQT[PEQ_N].Freq > 20)
                    {
                        int index = GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable);
                        index = index - 1;
                        set_PEQ_F(PEQ_N, (float)ValuesTab.FreqTable[index] / 10);
                    }
                    e.Handled = true;
                    break;
                case Key.Right:
                    if (EQParam.GFQT[PEQ_N].Freq < 20200)
                    {
                        int index = GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable);
                        index = index + 1;
                        set_PEQ_F(PEQ_N, (float)ValuesTab.FreqTable[index] / 10);
                    }
                    e.Handled = true;
                    break;
            }
        }
        /// <summary>
        /// Redraws the whole chart when the event's string is contained in the model's name. A view
        /// with no model yet ignores the event.
        /// </summary>
        private void ShowSpectrum(string obj)
        {
            if (EQParam != null && EQParam.Name.Contains(obj))
                InvalidateVisual();
        }
        /// <summary>
        /// Shows or hides the spectrum layer. Hiding also drops the bitmap, so old bars do not
        /// reappear if the layer is shown again before a new frame arrives.
        /// </summary>
        private void ShowSpectrum(bool isShow)
        {
            if (isShow)
            {
                strips.Visibility = Visibility.Visible;
            }
            else
            {
                strips.Visibility = Visibility.Collapsed;
                strips.Source = null;
            }
        }



        /// <summary>
        /// Handler for spectrum frames. InvokeAsync queues the work on the control's dispatcher, so
        /// the bitmap and strips.Source are touched only on the UI thread, whatever thread
        /// published the event. Frames for other modules are ignored by the name check.
        /// </summary>
        private void UpdateSoundView(SoundModel soundModel)
        {
                 Dispatcher.InvokeAsync(() =>
                {
                    if (EQParam != null && EQParam.Name.Contains(soundModel.ModuleName))
                        DrawGradientStrips(soundModel.SoundSources);
                });
        }
        /// <summary>
        /// Converts a spectrum into stripCount vertical bars across the grid width. For each bar,
        /// OnGetF_Data turns its left and right pixel edges into frequencies, and those into bin
        /// indices. The loudest bin between the edges sets the bar height on a linear dB scale
        /// between NLogConfig's lower and upper limits. Bars are rendered bottom-up into a
        /// viewtotalW by viewtotalH bitmap, which is assigned to strips.
        /// </summary>
        private void DrawGradientStrips(double[] spectrumData, int stripCount = 128, double spacing = 0)
        {
            // viewtotalH still holds its initial 5 until the first OnRender runs
            // InitializePainter, so frames arriving before layout are dropped.
            if (viewtotalH == 5)
            {
                return;
            }
            double dB_N = 0;

            double lowerLimitingdB = NLogConfig.LowerLimitingdB;
            double upperLimitdB = NLogConfig.UpperLimitdB;
            // Pixels per dB. For example, limits of -100..0 dB over a 400 px grid give 4 px per
            // dB, so a bin at -40 dB draws a bar 240 px tall.
            dB_N = viewtotalH / (upperLimitdB - lowerLimitingdB);

            // Width per bar after spacing. A grid narrower than stripCount·spacing gives zero or
            // negative width, and the frame is skipped.
            double stripWidth = (viewtotalW - spacing * stripCount) / (stripCount);
            if (stripWidth <= 0)
            {
                return;
            }
            Point[] outpoint = new Point[stripCount];
            // Hz per spectrum bin, with the bins treated as spanning 0..22050 Hz; for example,
            // 441 bins give 50 Hz per bin and 1024 bins about 21.5 Hz.
            double comparison = 22050.0 / spectrumData.Length;
            for (int i = 0; i < stripCount; i++)
            {

                double leftLoaction = stripWidth * (i) + spacing * (i);
                double rightLoaction = leftLoaction + stripWidth;
                // Edge frequencies come from the same log mapping as the curve. Equal pixel widths
                // therefore cover more Hz toward the high end, and high bars span many bins.
                double amplitudeleftLoaction = OnGetF_Data(leftLoaction);
                double amplituderightLoaction = OnGetF_Data(rightLoaction);
                // Nearest bin for each edge. For example, 1000 Hz at 50 Hz per bin is bin 20.
                int leftcomparsion = (int)Math.Round(amplitudeleftLoaction / comparison);
                int rightcomparsion = (int)Math.Round(amplituderightLoaction / comparison);

                int serial = Math.Min(leftcomparsion, spectrumData.Length - 1);
                if (leftcomparsion > spectrumData.Length - 1)
                {
                    leftcomparsion = spectrumData.Length - 1;
                }
                // Takes the maximum over the bins the bar covers, stopping at the last bin. A
                // narrow low bar covering one bin still gets a value, and a wide high bar shows
                // its peak; serial remembers which bin won.
                double max = spectrumData[leftcomparsion];
                for (int j = leftcomparsion + 1; j <= rightcomparsion; j++)
                {
                    if (j > spectrumData.Length - 1)
                    {
                        break;
                    }
                    if (spectrumData[j] > max)
                    {
                        max = spectrumData[j];
                        serial = j;
                    }
                }


                double height = 0;
                // Clamps to the configured range. At or below the lower limit the bar is empty,
                // and at or above the upper limit it fills the grid height.
                if (spectrumData[serial] <= lowerLimitingdB)
                {
                    height = 0;
                }
                else if (spectrumData[serial] >= upperLimitdB)
                {
                    height = viewtotalH;
                }
                else
                {
                    height = (spectrumData[serial] - lowerLimitingdB) * dB_N;
                }

                // Y temporarily holds the bar height, not a screen coordinate.
                outpoint[i] = new Point(leftLoaction, height);
            }


            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                for (int i = 0; i < stripCount; i++)
                {
                    Point point = outpoint[i];
                    double height = point.Y;
                    // 计算当前条的高度，这里简单地映射数值到条高度
                    if (height < 0)
                    {
                        height = 0;
                    }
                    // Bars stand on the bitmap bottom, with their top at viewtotalH minus the
                    // height.
                    Rect rect = new Rect(point.X, viewtotalH - height, stripWidth, height);
                    dc.DrawRectangle(Brushes.Blue, null, rect);
                }
            }

            // A new bitmap is created per frame at the grid's current size, truncated to whole
            // pixels.
            TargetBitmap = new RenderTargetBitmap((int)viewtotalW, (int)viewtotalH, 96, 96, PixelFormats.Pbgra32);
            TargetBitmap.Render(visual);

            strips.Source = TargetBitmap;
        }


        /// <summary>
        /// Shared callback for EQParam and PEQ_N. Any new model or selection repaints the chart and
        /// takes keyboard focus, so the arrow keys act on this view.
        /// </summary>
        private static void OnEQParamPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Chartview chart = (Chartview)d;
            chart.InvalidateVisual();
            chart.Focus();
        }
        #region 曲线拟合

        /// <summary>
        /// Frequency for step N on a grid of 72 steps per octave starting at 15.625 Hz. The octave
        /// is N/72 and the remainder gives the fraction of an octave. For example, N = 36 gives
        /// 15.625·2^0.5 ≈ 22.1 Hz and N = 72 gives 31.25 Hz; results are capped at 20000.
        /// </summary>
        float N72_F(int N)
        {
            // For I > 0 this becomes 2^I. For I = 0 the else branch gives 1, the same as 2^0.
            int I = (int)Math.Floor((double)N / 72);
            if (I > 0)
                I = (int)Math.Pow(2, I);
            else
                I = 1;
            float F = N % 72;
            float Value = 15.625f * I * (float)Math.Pow(2, F / 72);
            if (Value >= 20000)
                return 20000;
            else
                return Value;
        }
        /// <summary>
        /// Normalizes biquad coefficients by aa0, so the leading denominator term becomes 1.
        /// </summary>
        void SetCoefficients(double aa0, double aa1, double aa2, double b0, double b1, double b2)
        {


            double c0 = b0 / aa0;
            double c1 = b1 / aa0;
            double c2 = b2 / aa0;
            double d1 = aa1 / aa0;
            double d2 = aa2 / aa0;
        }


        // 峰值均衡曲线计算
        public void SetPeakingEq(float sampleRate, float centreFrequency, float q, float dbGain)
        {
            // Digital peaking biquad. w0 is the centre in radians per sample; for example, 1000 Hz
            // at 48000 Hz gives about 0.131. A = 10^(dB/40) and alpha = sin(w0)/(2q) set the
            // numerator and denominator terms, which SetCoefficients then normalizes.
            double w0 = 2 * Math.PI * centreFrequency / sampleRate;
            double cosw0 = Math.Cos(w0);
            double alpha = Math.Sin(w0) / (2 * q);
            double a = Math.Pow(10, dbGain / 40);

            double b0 = 1 + (alpha * a);
            double b1 = -2 * cosw0;
            double b2 = 1 - (alpha * a);
            double aa0 = 1 + (alpha / a);
            double aa1 = -2 * cosw0;
            double aa2 = 1 - (alpha / a);

            SetCoefficients(aa0, aa1, aa2, b0, b1, b2);
        }
        /// <summary>
        /// Magnitude in dB of an analog peaking band at frequency F, for centre f0, width Q and
        /// linear factor A. It is computed from the real and imaginary parts of the response at W =
        /// F/f0. At W = 1 it returns 40·log10(A), far from f0 it tends to 0 dB, and with A = 1 it
        /// is 0 dB everywhere.
        /// </summary>
        private float Peaking(float F, float f0, float Q, float A)
        {

            float H, HdB;
            float W, W2;
            W = F / f0;
            W2 = ((1 - W * W) * (1 - W * W) + ((W / (A * Q)) * (W / (A * Q))));
            H = (((1 - W * W) * (1 - W * W) + (W / Q) * (W / Q)) / W2) * (((1 - W * W) * (1 - W * W) + (W / Q) * (W / Q)) / W2);
            H = H + (((1 - W * W) * W * A / Q - (1 - W * W) * W / (A * Q)) / W2)
                * (((1 - W * W) * W * A / Q - (1 - W * W) * W / (A * Q)) / W2);
            H = (float)Math.Pow(H, 0.5);
            HdB = 20 * (float)Math.Log10(H);

            return HdB;
        }

        /// <summary>
        /// Analog low-shelf magnitude in dB with W = F/f0. Well below f0 it approaches 40·log10(A)
        /// and well above it 0 dB, so A &gt; 1 lifts the lows and A &lt; 1 cuts them. X first holds
        /// the shared denominator and is then reused for the imaginary part.
        /// </summary>
        private float LowShelf(float F, float f0, float Q, float A)
        {
            float H, HdB;
            float W;
            float X, Y;
            //计算幅值
            W = F / f0;
            X = (((1 - A * (W * W)) * (1 - A * (W * W))) + A * ((W / Q) * (W / Q)));
            Y = ((A - W * W) * ((1 - A * (W * W))) / X + (A * ((W / Q) * (W / Q)) / X));
            X = (1 - A * (W * W) - A + W * W) * (float)Math.Pow(A, 0.5) * W / Q / X;
            H = A * Y * A * Y + A * X * A * X;
            H = (float)Math.Pow(H, 0.5);
            HdB = 20 * (float)Math.Log10(H);
            return HdB;

        }
        /// <summary>
        /// Mirror of LowShelf using W = f0/F. The shelf level 40·log10(A) is reached well above f0,
        /// and the response is 0 dB well below it.
        /// </summary>
        private float HighShelf(float F, float f0, float Q, float A)
        {
            float H, HdB;
            float W;
            float X, Y;
            W = f0 / F;
            X = ((1 - A * (W * W)) * (1 - A * (W * W)) + A * ((W / Q) * (W / Q)));
            Y = ((A - W * W) * (1 - A * (W * W))) / X + (A * ((W / Q) * (W / Q))) / X;
            X = (1 - A * (W * W) - A + W * W) * (float)Math.Pow(A, 0.5) * W / Q / X;
            H = A * Y * A * Y + A * X * A * X;
            H = (float)Math.Pow(H, 0.5);
            HdB = 20 * (float)Math.Log10(H);
            return HdB;
        }


        /// <summary>
        /// Same stepping as N72_F, with num steps per octave from 15.625 Hz, computed in double and
        /// capped at 20000. For example, num = 24 and N = 48 give 62.5 Hz.
        /// </summary>
        public float N24_F(int N, int num)
        {
            int I = (int)Math.Floor((double)N / num);
            if (I > 0)
                I = (int)Math.Pow(2, I);
            else
                I = 1;
            double F = N % num;
            double Value = 15.625 * I * Math.Pow(2, F / num);
            if (Value >= 20000)
                return 20000;
            else
                return (float)Value;
        }
        #endregion



        /// <summary>
        /// Points of the curve piece ShowChart is currently building. The piece is flushed into the
        /// geometry each time the curve leaves the grid vertically.
        /// </summary>
        List<Point> MainPoint = new List<Point>(); //描点
        /// <summary>
        /// Bitmap for the curve and markers, recreated on each DrawMainImage at the control's size.
        /// </summary>
        RenderTargetBitmap renderTargetBitmap;


        /// <summary>
        /// Bitmap for the spectrum bars, recreated on each DrawGradientStrips.
        /// </summary>
        RenderTargetBitmap TargetBitmap;



        //气泡位置计算

        Rect[] IconRect = new Rect[31];
        /// <summary>
        /// Hit areas of the HPF (0) and LPF (1) badges, set when DrawIcon_HL draws them. IconRect
        /// likewise holds each band marker's 22 px square from DrawIcon, and GetEQ tests presses
        /// against both as last drawn.
        /// </summary>
        Rect[] HL_Rect = new Rect[2];
        /// <summary>
        /// Curve points in screen coordinates, produced by GetMainLine in evaluation order and
        /// consumed by ShowChart.
        /// </summary>
        private List<Point> Mainlist = new List<Point>();


        /// <summary>
        /// Evaluates the total response in dB at 422 frequencies. These are 30 points from 9.7 Hz
        /// in steps of 1/3 Hz, then FreqTable[0..361] each divided by 10, then 30 points from 20020
        /// Hz in steps of about 499.3 Hz. The outer points extend the curve past both grid edges.
        /// Each value is the sum of every band's dB plus Filter(F), mapped by DataToPoint.
        /// </summary>
        private void GetMainLine() //获取足够数量线点 按比例
        {
            Mainlist.Clear();
            float pw = 10.0f;
            for (int i = 0; i < 30; i++)
            {
                float F = (float)(0.3333333333333333 * i + 9.7);
                float value = 0;
                for (int k = 0; k < EQParam.AmountOfDot; k++)
                {
                    pw = EQParam.GFQT[k].Gain;

                    // Linear band factor A = 10^(Gain/42). At a band's centre Peaking returns
                    // 40·log10(A), so Gain 6 draws a peak of about 5.7 dB (40·6/42).
                    pw = (float)Math.Pow(10, pw / 42f);
                    // PEQ_T selects the shape: 1 is peaking, 2 a low shelf and 3 a high shelf. Any
                    // other value adds nothing for that band.
                    if (1 == EQParam.GFQT[k].PEQ_T)
                        value = value + Peaking(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                    else if (2 == EQParam.GFQT[k].PEQ_T)
                        value = value + LowShelf(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                    else if (3 == EQParam.GFQT[k].PEQ_T)
                        value = value + HighShelf(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                }
                value = value + (float)Filter(F);
                Mainlist.Add(DataToPoint(F, value));
            }

            for (int i = 0; i <= 361; i++)
            {
                float value = 0;

                float F = (float)ValuesTab.FreqTable[i] / 10;
                for (int k = 0; k < EQParam.AmountOfDot; k++)
                {
                    pw = EQParam.GFQT[k].Gain;

                    pw = (float)Math.Pow(10, pw / 42f);
                    if (1 == EQParam.GFQT[k].PEQ_T)
                        value = value + Peaking(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                    else if (2 == EQParam.GFQT[k].PEQ_T)
                        value = value + LowShelf(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                    else if (3 == EQParam.GFQT[k].PEQ_T)
                        value = value + HighShelf(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                }
                value = value + (float)Filter(F);
                Mainlist.Add(DataToPoint(F, value));
            }

            for (int i = 0; i < 30; i++)
            {
                float F = (float)(499.3333333333333 * i + 20020);
                float value = 0;
                for (int k = 0; k < EQParam.AmountOfDot; k++)
                {
                    pw = EQParam.GFQT[k].Gain;

                    pw = (float)Math.Pow(10, pw / 42f);
                    if (1 == EQParam.GFQT[k].PEQ_T)
                        value = value + Peaking(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                    else if (2 == EQParam.GFQT[k].PEQ_T)
                        value = value + LowShelf(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                    else if (3 == EQParam.GFQT[k].PEQ_T)
                        value = value + HighShelf(F, EQParam.GFQT[k].Freq, EQParam.GFQT[k].QValue, pw);
                }
                value = value + (float)Filter(F);
                Mainlist.Add(DataToPoint(F, value));
            }
        }


        /// <summary>
        /// Adds the dB of every active cascaded stage. High-pass stages use corner L_VAL with Q
        /// from HType_Q, and low-pass stages use H_VAL with Q from LType_Q; a Q of 0 marks an
        /// unused stage. Cascading multiplies magnitudes, so their dB values add. For example, two
        /// stages at 0.707 give about -6 dB at the corner.
        /// </summary>
        private double Filter(float F)
        {
            double Filter = 0;
            for (int i = 0; i < 4; i++)
            {
                if (HType_Q[i] != 0)
                {
                    Filter = Filter + General_2nd_Order_HP(F, EQParam.L_VAL, HType_Q[i]);
                }
                if (LType_Q[i] != 0)
                {
                    Filter = Filter + General_2nd_Order_LP(F, EQParam.H_VAL, LType_Q[i]);
                }
            }
            return Filter;
        }

        /// <summary>
        /// Second-order high-pass magnitude in dB at F with corner f0. With F1 = f0/F and D =
        /// (1-F1²)² + (F1/Q)², the steps reduce to -10·log10(D). At F = f0 that is 20·log10(Q), for
        /// example -3.01 dB for Q 0.707 and -6.02 dB for Q 0.5. Well above f0 it tends to 0 dB, and
        /// well below it falls 12 dB per octave.
        /// </summary>
        private double General_2nd_Order_HP(float F, float f0, double Q)
        {
            double y1;
            double F1;
            double Y1, Y2;
            F1 = f0 / F;
            Y1 = Math.Pow((1 - Math.Pow(F1, 2)), 2) + Math.Pow(F1 / Q, 2);
            Y2 = Math.Pow((1 - Math.Pow(F1, 2)) / Y1, 2);
            y1 = Y2 + Math.Pow(F1 / Q / Y1, 2);
            y1 = Math.Pow(y1, 0.5);
            y1 = 20 * Math.Log10(y1);
            return y1;

        }


        /// <summary>
        /// Low-pass counterpart using F1 = F/f0, which mirrors the shape: 0 dB well below f0 and
        /// 20·log10(Q) at f0.
        /// </summary>
        private double General_2nd_Order_LP(float F, float f0, double Q)
        {
            double y1, F1;
            double Y1, Y2;
            F1 = F / f0;
            Y1 = Math.Pow((1 - Math.Pow(F1, 2)), 2) + Math.Pow(F1 / Q, 2);
            Y2 = Math.Pow((1 - Math.Pow(F1, 2)) / Y1, 2);
            y1 = Y2 + Math.Pow(F1 / Q / Y1, 2);
            y1 = Math.Pow(y1, 0.5);
            y1 = 20 * Math.Log10(y1);
            return y1;
        }

        /// <summary>
        /// Screen point for frequency f and level db. x grows with ln(f/10), putting 10 Hz at
        /// viewX; y puts +12 dB at viewY and -24 dB at the grid bottom. For example, with
        /// signleWith ≈ 94.2 px, 1000 Hz lands ln(100)·94.2 ≈ 434 px right of viewX.
        /// </summary>
        private Point DataToPoint(float f, float db)
        {

            double x = (Math.Log(f) - Math.Log(10)) * signleWith + viewX;
            double y = ((12 - db) * signleHeight + viewY);
            return new Point(x, y);

        }



        /// <summary>
        /// Q per cascaded stage for the high-pass (HType_Q) and low-pass (LType_Q); 0 means the
        /// stage is off. Both arrays are rebuilt at the start of every render from EQParam's type
        /// indices.
        /// </summary>
        double[] HType_Q = new double[4];
        double[] LType_Q = new double[4];


        /// <summary>
        /// Loads the high-pass stages for type index hty. If L_VAL is at or below 19.7 Hz, the
        /// lowest frequency this control sets, all stages are switched off so a fully lowered
        /// corner draws no high-pass.
        /// </summary>
        private void setHTY(int hty)
        {
            Filter_Type_Sel(hty, 0);

            if (EQParam.L_VAL <= 19.7f)
            {
                HType_Q[0] = 0;
                HType_Q[1] = 0;
                HType_Q[2] = 0;
                HType_Q[3] = 0;
            }
        }


        /// <summary>
        /// Same for the low-pass, whose stages are switched off once H_VAL reaches 20200 Hz, the
        /// highest frequency this control sets.
        /// </summary>
        private void setLTY(int lty)
        {
            Filter_Type_Sel(lty, 1);

            if (EQParam.H_VAL >= 20200f)
            {
                LType_Q[0] = 0;
                LType_Q[1] = 0;
                LType_Q[2] = 0;
                LType_Q[3] = 0;
            }
        }


        /// <summary>
        /// Maps a type index to stage Qs for the high-pass (LH 0) or low-pass (LH 1) array. Index 0
        /// is none, 1 is one stage at 0.5, 2 one at 0.3, 3 two at 0.5 and 4 four at 0.5. Indexes
        /// 5/6 are one/two at 0.522, 7/8/9 one/two/four at 0.577 and 10/11/12 one/two/four at
        /// 0.707. Any other index or LH leaves the arrays unchanged. Each nonzero stage adds 12 dB
        /// per octave of slope.
        /// </summary>
        private void Filter_Type_Sel(int Index, int LH)
        {

            if (Index == 0)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0;
                    HType_Q[1] = 0;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0;
                    LType_Q[1] = 0;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (2 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.3;
                    HType_Q[1] = 0;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.3;
                    LType_Q[1] = 0;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (1 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.5;
                    HType_Q[1] = 0;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.5;
                    LType_Q[1] = 0;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            // Two stages double both the slope and the loss at the corner. For example, two stages
            // at 0.5 give about -12 dB at the corner.
            if (3 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.5;
                    HType_Q[1] = 0.5;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.5;
                    LType_Q[1] = 0.5;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            // Four stages give 48 dB per octave.
            if (4 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.5;
                    HType_Q[1] = 0.5;
                    HType_Q[2] = 0.5;
                    HType_Q[3] = 0.5;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.5;
                    LType_Q[1] = 0.5;
                    LType_Q[2] = 0.5;
                    LType_Q[3] = 0.5;
                }
            }
            if (5 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.522;
                    HType_Q[1] = 0;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.522;
                    LType_Q[1] = 0;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (6 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.522;
                    HType_Q[1] = 0.522;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.522;
                    LType_Q[1] = 0.522;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (7 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.577;
                    HType_Q[1] = 0;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.577;
                    LType_Q[1] = 0;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (8 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.577;
                    HType_Q[1] = 0.577;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.577;
                    LType_Q[1] = 0.577;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (9 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.577;
                    HType_Q[1] = 0.577;
                    HType_Q[2] = 0.577;
                    HType_Q[3] = 0.577;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.577;
                    LType_Q[1] = 0.577;
                    LType_Q[2] = 0.577;
                    LType_Q[3] = 0.577;
                }
            }
            if (10 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.707;
                    HType_Q[1] = 0;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.707;
                    LType_Q[1] = 0;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (11 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.707;
                    HType_Q[1] = 0.707;
                    HType_Q[2] = 0;
                    HType_Q[3] = 0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.707;
                    LType_Q[1] = 0.707;
                    LType_Q[2] = 0;
                    LType_Q[3] = 0;
                }
            }
            if (12 == Index)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.707;
                    HType_Q[1] = 0.707;
                    HType_Q[2] = 0.707;
                    HType_Q[3] = 0.707;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.707;
                    LType_Q[1] = 0.707;
                    LType_Q[2] = 0.707;
                    LType_Q[3] = 0.707;
                }
            }
        }

        /// <summary>
        /// Same x mapping as DataToPoint, used to place the filter badges.
        /// </summary>
        private double OnGetFx(float f)
        {
            double x = (Math.Log(f) - Math.Log(10)) * signleWith + viewX;
            return x;
        }

        /// <summary>
        /// Inverse of OnGetFx: turns an x position back into Hz using 2.71828 as the base. For
        /// example, x = viewX gives about 10 Hz.
        /// </summary>
        private double OnGetF_Data(double x)
        {
            double f = (x - viewX) / signleWith + Math.Log(10);
            f = (float)Math.Pow(2.71828, f);
            return f;
        }
        /// <summary>
        /// Either button selects. The handler hit-tests the press point, remembers it for
        /// right-button Q drags, and enables dragging only when a marker was hit. Keyboard focus is
        /// cleared first and taken again at the end, so arrow keys follow the new selection.
        /// </summary>
        private void Chartview_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                Keyboard.ClearFocus();
                press = true;
                pressPoint = e.GetPosition(this);

                // Setting PEQ_N runs its property callback, which redraws when the value changes.
                // The explicit InvalidateVisual calls also cover a press that leaves the selection
                // unchanged.
                PEQ_N = GetEQ(pressPoint);
                if (PEQ_N == -1)
                {
                    InvalidateVisual();
                    move = false;
                    Focus();

                    return;
                }
                move = true;

                // Only bands have a Q. For the filter badges pressQ keeps its earlier value, which
                // right-drag never reads because it checks the band range.
                if (PEQ_N >= 0 && PEQ_N < EQParam.AmountOfDot)
                {
                    pressQ = EQParam.GFQT[PEQ_N].QValue;
                }
                InvalidateVisual();
                Focus();
            }
        }

        /// <summary>
        /// Writes a filter corner clamped to the model's limits: num 0 sets L_VAL within
        /// ViaMin_L..ViaMax_L, and num 1 sets H_VAL within ViaMin_H..ViaMax_H. Other num values
        /// change nothing.
        /// </summary>
        private void setHLP_VAL(int num, float value)
        {
            if (num == 0)
            {
                if (value > EQParam.ViaMax_L)
                {
                    EQParam.L_VAL = EQParam.ViaMax_L;
                }
                else if (value < EQParam.ViaMin_L)
                {
                    EQParam.L_VAL = EQParam.ViaMin_L;
                }
                else
                {
                    EQParam.L_VAL = value;
                }
            }
            else if (num == 1)
            {
                if (value > EQParam.ViaMax_H)
                {
                    EQParam.H_VAL = EQParam.ViaMax_H;
                }
                else if (value < EQParam.ViaMin_H)
                {
                    EQParam.H_VAL = EQParam.ViaMin_H;
                }
                else
                {
                    EQParam.H_VAL = value;
                }
            }
        }
        /// <summary>
        /// Q of the band at the moment of the press. Right-drag offsets are applied to this value,
        /// not to the running one, so dragging back restores it.
        /// </summary>
        float pressQ = 0.1f;
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chartview_MouseMove(object sender, MouseEventArgs e)
        {
            // Edits happen only between a press that hit a marker and the following release.
            if (!press || !move)
                return;
            if (PEQ_N == -1)
                return;
            Point lastPoint = e.GetPosition(this);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.Cursor = Cursors.Hand;
                // 100 and 200 are the filter badges: 100 edits L_VAL (num 0) and any higher value
                // edits H_VAL (num 1). Vertical motion is ignored for them.
                if (PEQ_N >= 100)  //开始HP or LP值
                {
                    float CURVAL = PEQ_N == 100 ? EQParam.L_VAL : EQParam.H_VAL;
                    int num = PEQ_N == 100 ? 0 : 1;
                    // Past the left or right grid edge the corner is pinned to 19.7 Hz or 20200 Hz
                    // and then clamped again by setHLP_VAL. It returns early when the corner
                    // already holds that value.
                    if (lastPoint.X <= viewX)
                    {
                        if (CURVAL == 19.7f)
                            return;
                        setHLP_VAL(num, 19.7f);
                        return;
                    }
                    else if (lastPoint.X >= viewtotalW + viewX)
                    {

                        if (CURVAL == 20200)
                            return;
                        setHLP_VAL(num, 20200);
                        return;

                    }
                    else
                    {

                        // Same inverse mapping as OnGetF_Data, from x back to Hz. The closest
                        // FreqTable entry is then taken and divided by 10, so dragged frequencies
                        // land on table values.
                        double x = (lastPoint.X - viewX) / signleWith + Math.Log(10);
                        x = Math.Pow(2.71828, x);
                        int index = GlobalParameter.Instance.FindClosestIndex((float)x, ValuesTab.FreqTable);
                        setHLP_VAL(num, (float)ValuesTab.FreqTable[index] / 10);
                    }
                }
                else
                {
                    // Level under the cursor, from the inverse of the DataToPoint y mapping. For
                    // example, y = viewY + 6·signleHeight gives 6 dB.
                    double db = 12 - (lastPoint.Y - viewY) / signleHeight;
                    if (lastPoint.X <= viewX)
                    {
                        set_PEQ_F(PEQ_N, 19.7f);
                    }
                    else if (lastPoint.X >= viewtotalW + viewX)
                    {
                        set_PEQ_F(PEQ_N, 20200);
                    }
                    else
                    {

                        double x = (lastPoint.X - viewX) / signleWith + Math.Log(10);
                        x = Math.Pow(2.71828, x);
                        int index = GlobalParameter.Instance.FindClosestIndex((float)x, ValuesTab.FreqTable);

                        set_PEQ_F(PEQ_N, (float)ValuesTab.FreqTable[index] / 10);
                    }

                    // Frequency is set before the gain, so a cursor above or below the grid still
                    // moves the marker horizontally. Gain is clamped to +12/-24 dB outside the
                    // grid and snapped to the nearest EQ_GainTab entry inside it.
                    if (db > 12)
                    {
                        EQParam.GFQT[PEQ_N].Gain = 12;
                        return;
                    }
                    else if (db < -24)
                    {
                        EQParam.GFQT[PEQ_N].Gain = -24.0f;
                        return;
                    }
                    else
                    {
                        int index = GlobalParameter.Instance.FindClosestIndex(db, ValuesTab.EQ_GainTab);
                        EQParam.GFQT[PEQ_N].Gain = (float)ValuesTab.EQ_GainTab[index];
                    }
                }
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                // Right-drag changes only a band's Q, from horizontal motion since the press: newQ
                // = pressQ + dx/10, then snapped to EQ_QTab. For example, pressQ 1.0 and 20 px to
                // the right give 3.0. Offsets of 1 px or less are ignored.
                if (PEQ_N >= 0 && PEQ_N < EQParam.AmountOfDot)
                {
                    this.Cursor = Cursors.Cross;
                    var movev = lastPoint.X - pressPoint.X;

                    if (Math.Abs(movev) > 1)
                    {
                        double newQ = (float)(pressQ + movev / 10);

                        int index = GlobalParameter.Instance.FindClosestIndex(newQ, ValuesTab.EQ_QTab);
                        EQParam.GFQT[PEQ_N].QValue = (float)ValuesTab.EQ_QTab[index];
                    }
                }
            }
        }

        /// <summary>
        /// Stores a band frequency clamped to 19.7..20200 Hz. It returns without change for a
        /// negative num or a num above AmountOfDot.
        /// </summary>
        private void set_PEQ_F(int num, float value)
        {
            if (num > EQParam.AmountOfDot || num < 0)
                return;
            if (value > 20200)
                EQParam.GFQT[num].Freq = 20200;
            else if (value < 19.7f)
                EQParam.GFQT[num].Freq = 19.7f;
            else
                EQParam.GFQT[num].Freq = value;

        }

        /// <summary>
        /// 鼠标释放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chartview_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // LeftButton reads Released whenever the left button is up, so releasing the right
            // button after a right-drag also ends the drag here.
            if (e.LeftButton == MouseButtonState.Released)
            {
                this.Cursor = Cursors.Arrow;
                press = false;
                releasePoint = e.GetPosition(this);
            }
        }

        /// <summary>
        /// press is set on any button press and cleared on release; move is true only when that
        /// press hit a marker. MouseMove edits only while both hold.
        /// </summary>
        bool press = false, move = false;
        /// <summary>
        /// pressPoint anchors right-drag Q changes; releasePoint is recorded on release.
        /// </summary>
        Point pressPoint = new Point();
        Point releasePoint = new Point();
        #region 画图
        /// <summary>
        /// Full redraw on each render pass, and the order matters. The filter Q arrays and layout
        /// are rebuilt first, DrawRect then draws the grid and sets MaxY, and DrawMainImage reads
        /// MaxY and the arrays to clip and compute the curve. The grid goes into this control's own
        /// drawing context, beneath the Image children; the curve and markers go into
        /// imageControl's bitmap.
        /// </summary>
        protected override void OnRender(DrawingContext dc1)
        {
            base.OnRender(dc1);
            fontPosition = new Point();
            // LType selects the high-pass stages and HType the low-pass stages. This matches
            // Filter, which pairs HType_Q with L_VAL and LType_Q with H_VAL.
            setHTY(EQParam.LType);
            setLTY(EQParam.HType);

            InitializePainter();
            DrawRect(dc1);
            DrawMainImage(); //绘制主图 以及皮肤
        }

        /// <summary>
        /// Draws the curve, markers and texts into a fresh bitmap of the control's size and shows
        /// it in imageControl. Unselected band markers go first, and the selected band marker last
        /// so it sits on top of the curve and texts. Each DrawIcon and DrawIcon_HL call also
        /// refreshes the hit rectangle GetEQ uses.
        /// </summary>
        private void DrawMainImage()
        {
            // Skips until layout gives the control a size, since a bitmap needs positive pixel
            // dimensions.
            if (ActualWidth <= 0 || ActualHeight <= 0)
                return;
            this.renderTargetBitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // With no bands the curve is not drawn at all, even when filters are set.
                if (EQParam.AmountOfDot > 0)
                {
                    GetMainLine();
                    ShowChart(dc);
                }
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    if (PEQ_N != i)
                        DrawIcon(dc, i, false);
                }
                // The selected filter badge is drawn second so it overlaps the other one.
                if (PEQ_N == 100)
                {
                    DrawIcon_HL(dc, 1, false);
                    DrawIcon_HL(dc, 0, true);
                }
                else if (PEQ_N == 200)
                {
                    DrawIcon_HL(dc, 0, false);
                    DrawIcon_HL(dc, 1, true);
                }
                else
                {
                    DrawIcon_HL(dc, 0, false);
                    DrawIcon_HL(dc, 1, false);
                }
                ShowParam(dc);
                ShowByPass(dc);
                if (PEQ_N < 100 && PEQ_N != -1)
                {
                    DrawIcon(dc, PEQ_N, true);
                }
            }
            renderTargetBitmap.Render(visual);
            imageControl.Source = this.renderTargetBitmap;
        }

        /// <summary>
        /// When the model's ByBass flag is set, draws a large "EQ Bypass" caption near the centre,
        /// at font size 61 and offset 150 px left and 50 px up. The curve stays visible beneath it.
        /// </summary>
        private void ShowByPass(DrawingContext drawingContext)
        {
            if (EQParam.ByBass)
            {
                Point locMa = new Point(ActualWidth / 2 - 150, (ActualHeight / 2) - 50);
                FormattedText maFomr =
                   new FormattedText(
                        "EQ Bypass",
                       System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                       FlowDirection.LeftToRight,
                       new Typeface("微软雅黑"),
                           textSize + 50,
                       Brushes.White,
                        textSize + 50);
                drawingContext.DrawText(maFomr, locMa);

            }
        }

        /// <summary>
        /// Baseline for the parameter texts. InitializePainter sets it to the -21 dB line,
        /// 33·signleHeight below the +12 dB top.
        /// </summary>
        Point fontPosition;
        private void ShowParam(DrawingContext drawingContext)
        {
            if (PEQ_N < 0)
                return;
            Typeface t = new Typeface("微软雅黑");
            Typeface boldStyle = new Typeface(t.FontFamily, FontStyles.Normal, FontWeights.Bold, t.Stretch);
            if (PEQ_N < 100)
            {
                string freqText = "  Freq：" + EQParam.GFQT[PEQ_N].Freq.ToString() + "Hz";
                string gainText = "  Gain：" + EQParam.GFQT[PEQ_N].Gain.ToString() + "dB";
                string qText = "  Q：" + EQParam.GFQT[PEQ_N].QValue.ToString();
                string bandText = "  EQ：" + (PEQ_N + 1).ToString();

                // EQ numbers are shown 1-based, matching the marker labels.
                Point tyext = new Point((Math.Log(25) - Math.Log(10)) * signleWith + viewX, fontPosition.Y - 70);
                FormattedText formatext = new FormattedText(
               bandText,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
               FlowDirection.LeftToRight,
                new Typeface("微软雅黑"),
                textSize + 5, new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), textSize + 5);
                formatext.TextAlignment = TextAlignment.Left;
                formatext.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(formatext, tyext);

                tyext = new Point((Math.Log(25) - Math.Log(10)) * signleWith + viewX, fontPosition.Y - 50);
                formatext = new FormattedText(
               freqText,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
               FlowDirection.LeftToRight,
                new Typeface("微软雅黑"),
                textSize + 5, new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), textSize + 5);
                formatext.TextAlignment = TextAlignment.Left;
                formatext.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(formatext, tyext);

                tyext = new Point((Math.Log(25) - Math.Log(10)) * signleWith + viewX, fontPosition.Y - 30);
                formatext = new FormattedText(
               qText,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
               FlowDirection.LeftToRight,
                new Typeface("微软雅黑"),
                textSize + 5, new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), textSize + 5);
                formatext.TextAlignment = TextAlignment.Left;
                formatext.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(formatext, tyext);

                tyext = new Point((Math.Log(25) - Math.Log(10)) * signleWith + viewX, fontPosition.Y - 10);
                formatext = new FormattedText(
               gainText,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
               FlowDirection.LeftToRight,
                new Typeface("微软雅黑"),
                textSize + 5, new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), textSize + 5);
                formatext.TextAlignment = TextAlignment.Left;
                formatext.SetFontWeight(FontWeights.Bold);
                drawingContext.DrawText(formatext, tyext);
            }
            else
            {
                if (PEQ_N == 100)
                {
                    Point tyext = new Point((Math.Log(25) - Math.Log(10)) * signleWith + viewX, (fontPosition.Y - 10));
                    FormattedText formatext = new FormattedText(
                    "  Freq：" + EQParam.L_VAL.ToString() + "Hz",
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("微软雅黑"),
                    textSize + 5,
                    new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), textSize + 5);
                    formatext.SetFontWeight(FontWeights.Bold);
                    drawingContext.DrawText(formatext, tyext);
                }
                else if (PEQ_N == 200)
                {
                    Point tyext = new Point((Math.Log(25) - Math.Log(10)) * signleWith + viewX, (fontPosition.Y - 10));
                    FormattedText formatext = new FormattedText(
                    "  Freq：" + EQParam.H_VAL.ToString() + "Hz",
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("微软雅黑"),
                    textSize + 5,
                    new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), textSize + 5);
                    formatext.SetFontWeight(FontWeights.Bold);
                    drawingContext.DrawText(formatext, tyext);
                }
            }
        }

        /// <summary>
        /// Draws a filter badge on the 0 dB line at its corner frequency: num 0 is the HPF at L_VAL
        /// and num 1 the LPF at H_VAL, red when selected and blue otherwise. It returns before
        /// drawing when IsDrawHL is off, or when num exceeds AmountOfDot, which skips the LPF badge
        /// when the model has no bands.
        /// </summary>
        private void DrawIcon_HL(DrawingContext drawingContext, int num, bool select = false, int width = 2)
        {
            if (num > EQParam.AmountOfDot || num < 0 || !EQParam.IsDrawHL)
                return;
            float location = 0;
            if (num == 0)
            {
                location = EQParam.L_VAL;
            }
            else
            {
                location = EQParam.H_VAL;
            }
            double x = OnGetFx(location);
            // maxdb·signleHeight below the grid top is the 0 dB line.
            double y = viewY + ((maxdb) * signleHeight);
            string label = num == 0 ? "HPF" : "LPF";
            // The 25×13 rectangle is both the drawn badge and the hit area GetEQ tests.
            HL_Rect[num] = new Rect(x - 11, y - 7, 25, 13);
            if (select)
            {
                drawingContext.DrawRoundedRectangle(new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), new Pen(new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), width), HL_Rect[num], 2, 2);

            }
            else
            {
                drawingContext.DrawRoundedRectangle(new SolidColorBrush(Color.FromArgb(0xff, 40, 164, 226)), new Pen(new SolidColorBrush(Color.FromArgb(0xff, 40, 164, 226)), width), HL_Rect[num], 2, 2);
            }
            FormattedText format_HHP =
                   new FormattedText(
                        label,
                        System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface("微软雅黑"),
                           textSize,
                     Brushes.White, textSize);
            format_HHP.TextAlignment = TextAlignment.Center;
            drawingContext.DrawText(format_HHP, new Point(x + 2, y - 9));
        }

        /// <summary>
        /// Scratch list of hit candidates for GetEQ.
        /// </summary>
        List<int> selectGroup = new List<int>();
        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private int GetEQ(Point point)
        {

            // Hit-tests against the rectangles from the last render. Overlapping bands resolve to
            // the highest index. A hit on the HPF badge replaces band hits, and a hit on the LPF
            // badge replaces both. Returns -1, a band index, 100 or 200.
            if (selectGroup.Any())
                selectGroup.Clear();
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                if (IconRect[i].Contains(point))
                {
                    selectGroup.Add(i);
                }
            }
            if (HL_Rect[0].Contains(point))
            {
                selectGroup.Clear();
                selectGroup.Add(100);
            }
            if (HL_Rect[1].Contains(point))
            {
                selectGroup.Clear();
                selectGroup.Add(200);
            }
            if (selectGroup.Count <= 0)
                return -1;

            var re = selectGroup.Last();
            selectGroup.RemoveAt(selectGroup.Count - 1);
            return re;
        }

        /// <summary>
        /// Draws band num as a radius-9 circle at its frequency and gain, red when selected and
        /// blue otherwise, labelled num+1. It stores a 22 px square around the circle as the hit
        /// area for GetEQ.
        /// </summary>
        private void DrawIcon(DrawingContext drawingContext, int num, bool select = false, int width = 2)
        {
            // Frequency is truncated to whole Hz for placement, so 19.7 Hz is drawn at 19 Hz; the
            // curve uses the exact value.
            int freq = (int)EQParam.GFQT[num].Freq;
            double x = 0, y = viewY + ((maxdb - EQParam.GFQT[num].Gain) * signleHeight);
            x = (Math.Log(freq) - Math.Log(10)) * signleWith + viewX;
            IconRect[num] = new Rect(x - 11, y - 11, 22, 22);
            if (select)
            {
                drawingContext.DrawEllipse(new SolidColorBrush(Color.FromArgb(0xff, 226, 40, 40)), null, new Point(x, y), 9, 9);
                FormattedText formatext =
                   new FormattedText(
                        (num + 1).ToString(),
                        System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        FlowDirection.LeftToRight,
                        new Typeface("微软雅黑"),
                           textSize,
                     Brushes.White, textSize);
                formatext.TextAlignment = TextAlignment.Center;
                drawingContext.DrawText(formatext, new Point(x, (y - 9)));
            }
            else
            {
                drawingContext.DrawEllipse(new SolidColorBrush(Color.FromArgb(0xff, 40, 164, 226)), null, new Point(x, y), 9, 9);

                FormattedText formatext =
                          new FormattedText(
                               (num + 1).ToString(),
                               System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                               FlowDirection.LeftToRight,
                               new Typeface("微软雅黑"),
                                  textSize,
                            Brushes.White, textSize);
                formatext.TextAlignment = TextAlignment.Center;
                drawingContext.DrawText(formatext, new Point(x, (y - 7)));

            }
        }


        /// <summary>
        /// Strokes the curve from Mainlist in orange, clipped vertically to the grid. The list is
        /// split into pieces that stay between the top (viewY) and the bottom (MaxY). Each time the
        /// curve leaves, the open piece is closed with a point on the edge it crossed and emitted
        /// as an unfilled polyline. Edge points reuse the x of the first outside point rather than
        /// an interpolated crossing.
        /// </summary>
        private void ShowChart(DrawingContext drawingContext)
        {
            Pen myPen = new Pen(new SolidColorBrush(Color.FromArgb(0xff, 246, 156, 62)), 2);
            myPen.Freeze();
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext sgc = geometry.Open())
            {

                // lastX = -10000 marks that no outside point is pending; otherwise it holds the x
                // of the last point found outside. judge tells which edge: true for below the
                // bottom, false for above the top.
                float lastX = -10000;
                bool judge = true;
                if (MainPoint.Count > 0)
                    MainPoint.Clear();
                // X0 stays below viewX until a visible point at or right of viewX is accepted,
                // which moves the loop from its start-up branch to its main branch.
                X0 = -1;
                Y0 = -1;

                foreach (var lastPoint in Mainlist)
                {
                    // Main branch, used once the curve has started inside the grid horizontally.
                    if (X0 >= viewX)
                    {

                        if (lastPoint.Y < MaxY && lastPoint.Y > viewY)
                        {
                            // Re-entry after leaving: opens the new piece on the edge the curve
                            // left through, at the x where it left, then moves to the next point.
                            if (MainPoint.Count == 0 && lastX != -10000)
                            {
                                if (judge)
                                    MainPoint.Add(new Point((double)lastX, MaxY));
                                else
                                    MainPoint.Add(new Point((double)lastX, viewY));
                                lastX = -10000;
                                continue;
                            }
                            MainPoint.Add(new Point(lastPoint.X, lastPoint.Y));
                            // Stops at the grid's right edge; the trailing piece is emitted after
                            // the loop.
                            if (lastPoint.X >= MaxX)
                                break;
                        }
                        else if (lastPoint.Y >= MaxY)
                        {
                            // Below the bottom: closes the open piece on the bottom edge and emits
                            // it.
                            judge = true;
                            lastX = (float)lastPoint.X;
                            if (MainPoint.Count != 0)
                            {
                                MainPoint.Add(new Point(lastPoint.X, MaxY));
                                sgc.BeginFigure(MainPoint[0], false, false);
                                sgc.PolyLineTo(MainPoint, true, false);
                                MainPoint.Clear();
                            }
                        }
                        else if (lastPoint.Y <= viewY)
                        {
                            // Above the top: closes and emits the piece on the top edge in the
                            // same way.
                            judge = false;
                            lastX = (float)lastPoint.X;
                            if (MainPoint.Count != 0)
                            {
                                MainPoint.Add(new Point(lastPoint.X, (viewY)));
                                sgc.BeginFigure(MainPoint[0], false, false);
                                sgc.PolyLineTo(MainPoint, true, false);
                                MainPoint.Clear();
                            }
                        }
                    }

                    else
                    if (lastPoint.Y > MaxY)
                    {
                        // Start-up branch: points outside vertically are only remembered, so the
                        // first visible piece can begin on the edge.
                        judge = true;
                        lastX = (float)lastPoint.X;
                    }
                    else if (lastPoint.Y < viewY)
                    {
                        judge = false;
                        lastX = (float)lastPoint.X;
                    }
                    else if (lastX != -10000)
                    {
                        // First visible point after an outside one: the piece starts at the
                        // remembered edge, then this point, and X0/Y0 are recorded.
                        if (MainPoint.Count > 0)
                            MainPoint.Clear();
                        if (judge)
                        {
                            MainPoint.Add(new Point((double)lastX, MaxY));
                            MainPoint.Add(new Point(lastPoint.X, lastPoint.Y));
                        }
                        else
                        {
                            MainPoint.Add(new Point((double)lastX, viewY));
                            MainPoint.Add(new Point(lastPoint.X, lastPoint.Y));
                        }
                        X0 = (int)lastPoint.X;
                        Y0 = (int)lastPoint.Y;
                        lastX = -10000;
                    }
                    else
                    {
                        // Visible point with nothing pending: restarts the piece from this point.
                        // Leading points left of viewX keep replacing each other, so only the last
                        // one before the edge is kept.
                        if (MainPoint.Count > 0)
                            MainPoint.Clear();
                        MainPoint.Add(new Point(lastPoint.X, lastPoint.Y));
                        X0 = (int)lastPoint.X;
                        Y0 = (int)lastPoint.Y;
                    }
                }
                // Emits the final open piece; a curve that never leaves the grid becomes a single
                // figure.
                if (MainPoint.Count > 0)
                {
                    sgc.BeginFigure(MainPoint[0], false, false);
                    sgc.PolyLineTo(MainPoint, true, false);
                }
            }
            drawingContext.DrawGeometry(null, myPen, geometry);
        }

        /// <summary>
        /// Fills the grid background and draws the axes. Horizontal lines go every 3 dB from +12 to
        /// -24 dB and are labelled every 6 dB; the top and bottom lines are left to the background
        /// edge. Vertical lines mark 20..100 Hz in 10 Hz steps, 200 Hz..1 kHz in 100 Hz steps,
        /// 2..10 kHz in 1 kHz steps, and 20 kHz. Labels go at 20, 50, 100, 200, 500 Hz and 1, 2, 5,
        /// 10, 20 K, and the method also sets MaxY.
        /// </summary>
        private void DrawRect(DrawingContext dc)
        {
            double drawHegiht = 0;
            int Index = maxdb;

            Rect bGRect = new Rect(viewX, viewY, viewtotalW , viewtotalH);
            dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(0xff, 29, 31, 32)), null, bGRect);

            Pen penON = new Pen(new SolidColorBrush(Color.FromArgb(0xff, 80, 80, 80)), 1);
            while (Index >= mindb)
            {
                FormattedText format1 =
                 new FormattedText(
                      Index.ToString() + "dB" + "   -",
                      System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                      FlowDirection.LeftToRight,
                      new Typeface("微软雅黑"),
                      textSize,
                      new SolidColorBrush(Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc)),
                      textSize);
                format1.TextAlignment = TextAlignment.Right;


                if (Index % 6 == 0)
                {
                    dc.DrawText(format1,
                          new Point(viewX - 4, viewY + drawHegiht - 8));//增加了X 值

                }
                if (Index != maxdb && Index != mindb)
                {
                    dc.DrawLine(penON, new Point(viewX, viewY + drawHegiht), new Point(viewX + viewtotalW, viewY + drawHegiht));
                }
                Index -= 3;
                // The step is added only while another level follows, so drawHegiht ends at
                // 36·signleHeight, the full grid height.
                if (Index >= mindb)
                {
                    drawHegiht += signleHeight * 3;
                }
            }

            // Bottom of the dB grid. ShowChart clips to it, and the frequency labels sit just
            // below it.
            MaxY = viewY + drawHegiht;
            int iSubscript = 0;
            int deviation = 0;
            int num = 0, sum = 0;
            int iSum = 0;
            iSubscript = 2;
            // Each iSubscript gives a line frequency: 2..10 times 10, 11..20 minus 9 times 100,
            // 21..30 minus 19 times 1000, and 31 gives 20000. Steps 20 and 30 produce 1100 and
            // 11000 Hz, which the checks below neither label nor draw.
            for (; iSubscript < 32; iSubscript++)
            {
                if (iSubscript <= 10)
                    deviation = iSubscript * 10;
                else if (iSubscript <= 20)
                    deviation = (iSubscript - 9) * 100;
                else if (iSubscript <= 30)
                    deviation = (iSubscript - 19) * 1000;
                else
                    deviation = (iSubscript - 29) * 10000;
                // Converts the frequency to an x offset from viewX with the same log mapping as
                // OnGetFx, truncated to whole pixels.
                deviation = (int)((Math.Log(deviation) - Math.Log(10)) * signleWith);
                num = iSubscript;
                sum = 1;
                // Recovers the leading digit (num) and decade (sum) for the label. Above 10 the
                // index is shifted by one: 11 becomes 12, so digit 2, decade 2, 200 Hz. 19 becomes
                // 20, so digit 10, decade 2, 1000 Hz, and 20 becomes 21, so digit 1, decade 3, the
                // 1100 Hz step.
                if (num > 10)
                    num = num + 1;
                while (num > 10)
                {
                    num -= 10;
                    sum++;
                }
                // Only digits 2, 5 and 10 get labels, giving 20, 50, 100 Hz up to 20K.
                if (num == 2 || num == 5 || num == 10)
                {
                    iSum++;
                    string label = "";

                    int space = 8;
                    int HZ = num * (int)(Math.Pow(10, sum));
                    if (HZ >= 1000)
                    {

                        // The 1K and 10K labels are shifted 5 px left instead of 8.
                        if (HZ == 1000 || HZ == 10000)
                        {
                            space = 5;
                        }
                        label = (HZ / 1000).ToString() + "K";

                    }
                    else label = HZ.ToString() + "Hz";

                    FormattedText format_hz =
                            new FormattedText(
                                 label,
                                 System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                 FlowDirection.LeftToRight,
                                 new Typeface("微软雅黑"),
                                     textSize,
                                 new SolidColorBrush(Color.FromArgb(0xff, 0xcc, 0xcc, 0xcc)),
                                 textSize);
                    dc.DrawText(format_hz,
                         new Point(viewX + deviation - space, viewY + drawHegiht + 2));
                }
                // Skips the lines for digit 1 in decades 3 and 4, which are the 1100 and 11000 Hz
                // steps.
                if ((sum != 3 || num != 1) && (sum != 4 || num != 1))
                    dc.DrawLine(penON, new Point((viewX + deviation), viewY), new Point((viewX + deviation), viewY + drawHegiht));//负向  上度  X 抵消量
            }
        }


        #endregion

        #region 初始化

        /// <summary>
        /// Recomputes the grid from the control's current size. For an 800×450 control this gives
        /// viewX 35, viewY 15, viewtotalW 745, viewtotalH 415 and signleHeight ≈ 11.53 px per dB.
        /// </summary>
        private void InitializePainter()
        {
            viewX = startX + PIDDINGXL;//表格起始
            viewY = startY + PIDDINGYU;
            viewtotalW = ActualWidth - PIDDINGXL - PIDDINGXR - DEFINEX * 2;//表格大小
            viewtotalH = ActualHeight - PIDDINGYU - PIDDINGYD - DEFINEY * 2;
            MaxX = viewX + viewtotalW;
            signleHeight = viewtotalH / (Math.Abs(maxdb) + Math.Abs(mindb));
            // Pixels per unit of ln(f): viewtotalW + 20 pixels span ln 3375 (3·ln 15). In the 745
            // px example this is about 94.2 px, which puts the grid's right edge near 27.3 kHz.
            signleWith = (viewtotalW + 20) / (3 * (Math.Log(15)));
            // Starting is the y of the 0 dB line.
            Starting = 12 * signleHeight + viewY;
            // Baseline for the ShowParam texts, at the -21 dB line.
            fontPosition.Y = viewY + 33 * signleHeight;
        }
        #endregion
    }
}
