/*
 * Captures mono 32-bit float audio from the default recording device with WASAPI, feeds the
 * samples to a Visualizer and publishes a smoothed spectrum through the Prism event aggregator.
 * Two 30 ms timers run apart from each other: one pulls the spectrum and blends it into
 * spectrumData, the other publishes spectrumData tagged with ModuleName. Start builds the capture
 * and timers (releasing an earlier capture), Pause halts both but keeps them, ReStart resumes them,
 * and Stop disposes the timers and clears the state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NAudio;
using NAudio.Wave;
using Prism.Events;
using BlankApp.Visual;
using BlankApp.Events;
using NAudio.CoreAudioApi;

namespace BlankApp.Service
{
    public class SoundCaptureSerive : ISoundCaptureSerive
    {
        public IEventAggregator Aggregator;
        public bool IsPause { get; set; }
        public bool IsStart { get; set; }
        public string ModuleName { get; set; }

        private WasapiCapture capture;

        private Visualizer visualizer;

        const int BufferSamples = 1024 * 2;
        List<double> srcSamples = new List<double>(BufferSamples);

        private System.Threading.Timer dataTimer;
        private System.Threading.Timer drawingTimer;
        /// <summary>
        /// Shared by the two timer callbacks on thread-pool threads. It is null until the first
        /// spectrum and is reset by Pause and Stop, so the next spectrum is taken as is; each
        /// callback reads it once into a local, so a reset during a callback cannot reach it.
        /// </summary>
        private double[] spectrumData;
        private MMDeviceEnumerator enumerator;

        public SoundCaptureSerive(IEventAggregator Aggregator)
        {
            this.Aggregator = Aggregator;
        }

        private void DrawingTimer_Tick(object state)
        {
            // 将数据发送出去
            double[] data = spectrumData;
            if (data == null) return;
            // Each tick publishes the same array object, which the data timer keeps blending in
            // place.
            Aggregator.GetEvent<UpdateSoundViewEvent>().Publish(
                new SoundModel()
                {
                    ModuleName = this.ModuleName,
                    SoundSources = data
                }
            );
        }

        private void Capture_DataAvailable(object? sender, WaveInEventArgs e)
        {
            // 每个采样数据4个byte，转换为Float，得到的是一个DataAvailable含有的所有采样
            int count = e.BytesRecorded / 4;
            double[] values = new double[count];

            for (int i = 0; i < count; ++i)
                values[i] = BitConverter.ToSingle(e.Buffer, i * 4);

            visualizer?.PushSampleData(values);            
        }

        private void DataTimer_Tick(object state)
        {
            if (state != null) return;
            double[] NewData = visualizer?.GetSpectrumData();
            if (NewData == null) return;
            NewData = Visualizer.MakeSmooth(NewData, 2);
            double[] oldData = spectrumData;
            if (oldData == null)
            {
                // 如果是第一次，直接使用
                spectrumData = NewData;
            }
            else
            {
                // 通过和老的数据插值实现平滑
                for (int i = 0; i < NewData.Length; ++i)
                {
                    double oldValue = oldData[i];
                    double newValue = NewData[i];
                    // Each tick moves 40% of the way to the new value: old 10 and new 20 give 14,
                    // so peaks rise and fall over several ticks instead of jumping.
                    double lerpValue = oldValue + (newValue - oldValue) * 0.4f;
                    oldData[i] = lerpValue;
                }
            }
        }

        public void Start()
        {
            // 获取默认的音频采集设备
            // A capture kept by Stop, or one still running, is released before it is replaced.
            capture?.Dispose();
            enumerator?.Dispose();
            enumerator = new MMDeviceEnumerator();
            MMDevice device = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Multimedia);

            capture = new WasapiCapture(device);
            // The format must be set before StartRecording, so that Capture_DataAvailable reads
            // floats.
            capture.WaveFormat = NAudio.Wave.WaveFormat.CreateIeeeFloatWaveFormat(44100, 1);            
            capture.DataAvailable += Capture_DataAvailable;

            visualizer = new Visualizer(BufferSamples);
            capture.StartRecording();

            // Timers are created only when absent; Stop nulls them, so a later Start builds new
            // ones.
            if (dataTimer == null)
                dataTimer = new System.Threading.Timer(DataTimer_Tick, null, 30, 30);
            if (drawingTimer == null)
                drawingTimer = new System.Threading.Timer(DrawingTimer_Tick, null, 30, 30);

            IsStart = true;
            IsPause = false;
        }

        public void Stop()
        {
            // The capture object is kept; a later Start disposes it and builds a new one.
            capture?.StopRecording();
            if (dataTimer != null)
            {
                dataTimer.Change(Timeout.Infinite, Timeout.Infinite);
                dataTimer.Dispose();
                dataTimer = null;
            }

            if (drawingTimer != null)
            {
                drawingTimer.Change(Timeout.Infinite, Timeout.Infinite);
                drawingTimer.Dispose();
                drawingTimer = null;
            }

            spectrumData = null;
            visualizer = null;


            IsPause = false;
            IsStart = false;
        }

        public void Pause()
        {
            capture?.StopRecording();
            if (dataTimer != null) dataTimer.Change(Timeout.Infinite, Timeout.Infinite);
            if (drawingTimer != null) drawingTimer.Change(Timeout.Infinite, Timeout.Infinite);
            // Before clearing spectrumData, Pause publishes the last spectrum, if there is one,
            // with an empty ModuleName.
            if (spectrumData != null)
                Aggregator.GetEvent<UpdateSoundViewEvent>().Publish(new SoundModel()
                {
                    ModuleName = string.Empty,
                    SoundSources = spectrumData
                });
            spectrumData = null;
            IsPause = true;
        }

        public void ReStart()
        {
            if (capture != null)
            {
                // A fresh Visualizer is built so samples from before the pause are not carried
                // over; if Start never ran, only the timers and flags are touched.
                visualizer = new Visualizer(BufferSamples);
                capture.StartRecording();
            }
            if (dataTimer != null) dataTimer.Change(30, 30);
            if (drawingTimer != null) drawingTimer.Change(30, 30);
            IsPause = false;
        }
    }
}
