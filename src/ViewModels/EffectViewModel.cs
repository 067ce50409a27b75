/*
 * Backs the effects panel: each handler writes one edited value into the shared GlobalParameter
 * store and, when the device link is online, sends it as a control write. EffectMode picks the
 * target block: modes 0 and 1 address block 5 or 6 and use the echo record
 * Effect1Parameters[EffectMode], while mode 2 addresses block 7 with the reverb record
 * Effect2Parameters[0]. EffectModeChanged copies the stored values of the chosen block into the
 * bound EQParam, EchoParameters and ReverbParameters. IsChanged gates every handler, so values
 * being loaded into bound properties are not sent back; code that loads clears it first and sets
 * it again when done.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Properties;
using BlankApp.Service;
using BespokeFusion;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Reflection;

namespace BlankApp.ViewModels
{
	/// <summary>
	/// Parameter codes follow one pattern per block: in blocks 5 and 6 band n (0-based) uses PEQ_T
	/// 14+5n, frequency 15+5n, gain 16+5n, QValue 17+5n and SValue 18+5n, and block 7 uses the same
	/// codes minus 3. The low filter type and frequency (9, 10), high filter type and frequency
	/// (11, 12) and bypass (13) are also 3 lower in block 7.
	/// </summary>
	public class EffectViewModel : BindableBase
	{
		private EQModel eQParam;
		private ISoundCaptureSerive soundCaptureSerive;
		/// <summary>
		/// Gate for all change handlers: while false they return at once. Code that writes bound
		/// properties itself clears it first and sets it again afterwards, so the handlers ignore
		/// calls made while values are being loaded or adjusted.
		/// </summary>
		public bool IsChanged { get; set; }
		public IEventAggregator Aggregator { get; }
		public EQModel EQParam
		{
			get { return eQParam; }
			set { eQParam = value; RaisePropertyChanged(); }
		}

		private int effectMode;

		public int EffectMode
		{
			get { return effectMode; }
			set { effectMode = value; RaisePropertyChanged(); }
		}

		private GFQModel selectedItem;

		public GFQModel SelectedItem
		{
			get { return selectedItem; }
			set { selectedItem = value; RaisePropertyChanged(); }
		}


		/// <summary>
		/// Starts at -1 so no band is selected. The L_VAL and LType handlers set it to 100 and the
		/// H_VAL handler to 200, both outside the band range.
		/// </summary>
		private int pEQ_N = -1;


		public int PEQ_N
		{
			get { return pEQ_N; }
			// Every assignment also updates SelectedItem through SelectedToItem and passes the
			// index to GQFTColor.SetPEQColor, so setting it is more than a plain store.
			set { pEQ_N = value; SelectedToItem(); GQFTColor.SetPEQColor(this.EQParam, value); RaisePropertyChanged(); }
		}

		void SelectedToItem()
		{
			if (EQParam != null)
			{
				// Only 0 to 99 select a band, so -1, 100 and 200 leave SelectedItem as it was;
				// inside that range the index must also exist in GFQT.
				if (PEQ_N >= 0 && PEQ_N < 100)
				{
					SelectedItem = EQParam.GFQT[pEQ_N];
				}
			}
		}

		public int CurrentChannal { get; set; } = -1;
		//当前频谱的状态
		private bool isCapture;


		public bool IsCapture
		{
			get { return this.isCapture; }
			set
			{
				this.isCapture = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// 打开/关闭频谱状态
		/// </summary>
		private bool spectrumOnOff = Settings.Default.SpectrumOnOff;

		public bool SpectrumOnOff
		{
			get { return this.spectrumOnOff; }
			set { this.spectrumOnOff = value; RaisePropertyChanged(); }
		}
		public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }

		//增益改变
		public DelegateCommand<object> GainValueChangedCommand { get; set; } //增益
		public DelegateCommand<object> PEQ_TChangedCommand { get; set; } //模式
		public DelegateCommand<object> FreqValueChangedCommand { get; set; } //频率
		public DelegateCommand<object> QValueChangedCommand { get; set; } //Q值
		public DelegateCommand LTypeChangedCommand { get; set; } //低频模式改变
		public DelegateCommand L_VALChangedCommand { get; set; } //低频频率改变
		public DelegateCommand HTypeChangedCommand { get; set; }
		public DelegateCommand H_VALChangedCommand { get; set; }
		public DelegateCommand ResetChangedCommand { get; set; }
		public DelegateCommand ByPassChangedCommand { get; set; }

		//捕捉频谱命令
		public DelegateCommand CaptureSpectrumCommand { get; set; }

		//切换左右声道音效
		public DelegateCommand EffectModeCommand { get; set; }




		//回声参数修改



		public DelegateCommand EchoVolumeChangedCommand { get; set; }
		public DelegateCommand EchoDirectSoundChangedCommand { get; set; }
		public DelegateCommand EchoPreDelayChangedCommand { get; set; }
		public DelegateCommand EchoDelayTimeChangedCommand { get; set; }
		public DelegateCommand EchoRepeatRatioChangedCommand { get; set; }
		public DelegateCommand RightChannelPreDelayChangedCommand { get; set; }
		public DelegateCommand RightChannelDelayChangedCommand { get; set; }


		//混响参数
		public DelegateCommand ReverbVolumeChangedCommand { get; set; } //声音大小
		public DelegateCommand ReverbDirectSoundChangedCommand { get; set; } //直达声
		public DelegateCommand ReverbPreDelayChangedCommand { get; set; } //预延时
		public DelegateCommand ReverbTimeChangedCommand { get; set; } //混响时间

																	  //反向/正向
		public DelegateCommand<object> PhaseChangedCommand { get; set; }

		//回声
		private ECHOModel _EchoParameters;

		public ECHOModel EchoParameters
		{
			get { return _EchoParameters; }
			set
			{
				_EchoParameters = value;
				RaisePropertyChanged();
			}
		}

		//混响
		private ReverbModel _ReverbParameters;
		public ReverbModel ReverbParameters
		{
			get { return _ReverbParameters; }
			set
			{
				_ReverbParameters = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Default centre frequencies of the seven bands, used when EQParam is created and when
		/// ResetChanged restores the bands; it must hold at least AmountOfDot entries because the
		/// reset indexes it once per band.
		/// </summary>
		public float[] frequencies = { 20.5f, 51.6f, 135f, 354f, 926f, 2420f, 6350f };
		public EffectViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
		{
			this.Aggregator = Aggregator; //获得标也整合器
			this.soundCaptureSerive = soundCaptureSerive; //语音捕获服务
			EchoParameters = new();
			ReverbParameters = new();
			// The panel's own seven-point model, seeded with the defaults; the stored values for
			// each block live separately in AllEQParam and are copied in by EffectModeChanged.
			EQParam = GlobalParameter.Instance.CreateEQParam(7, frequencies, 8, 8); //创建EQ参数
			EQParam.Name = "EffectView";//回声和混响界面
			// Any change to a band item publishes UpdateChatViewEvent with this panel's name,
			// "EffectView", so listeners for that name redraw.
			EQParam.GFQT.ItemChanged += (e, s) => { Aggregator.GetEvent<UpdateChatViewEvent>().Publish(this.EQParam.Name); };
			//增益改变
			GainValueChangedCommand = new(GainValueChanged);
			PEQ_TChangedCommand = new(PEQ_TChanged);
			FreqValueChangedCommand = new(FreqValueChanged);
			QValueChangedCommand = new(QValueChanged);
			LTypeChangedCommand = new(LTypeChanged);
			L_VALChangedCommand = new(L_VALChanged);
			HTypeChangedCommand = new(HTypeChanged);
			H_VALChangedCommand = new(H_VALChanged);
			this.CaptureSpectrumCommand = new(CaptureSpectrum);
			OpenOrCloseSpectrumCommand = new(OpenOrCloseSpectrum);
			//回声参数
			this.EchoVolumeChangedCommand = new(EchoVolumeChanged);
			this.EchoDirectSoundChangedCommand = new(EchoDirectSoundChanged);
			this.EchoPreDelayChangedCommand = new(EchoPreDelayChanged);
			this.EchoDelayTimeChangedCommand = new(EchoDelayTimeChanged);
			this.EchoRepeatRatioChangedCommand = new(EchoRepeatRatioChanged);
			this.RightChannelPreDelayChangedCommand = new(RightChannelPreDelayChanged);
			this.RightChannelDelayChangedCommand = new(RightChannelDelayChanged);
			//混响参数
			this.ReverbVolumeChangedCommand = new(ReverbVolumeChanged);
			this.ReverbDirectSoundChangedCommand = new(ReverbDirectSoundChanged);
			this.ReverbPreDelayChangedCommand = new(ReverbPreDelayChanged);
			this.ReverbTimeChangedCommand = new(ReverbTimeChanged);
			this.PhaseChangedCommand = new(PhaseChanged);
			this.EffectModeCommand = new(EffectModeChanged);
			this.ResetChangedCommand = new(ResetChanged);
			this.ByPassChangedCommand = new(ByPassChanged);
			// Registers UpdateControlRegion under the name "EffectView"; when called it loads the
			// stored state into the panel.
			Aggregator.UpdateControlRegion(this.UpdateControlRegion, "EffectView");
		}
		/// <summary>
		/// The command parameter names which phase flag changed; the flag already holds its new
		/// value in EchoParameters or ReverbParameters. Echo flags go to Effect1Parameters at index
		/// 1 in mode 1 and 0 otherwise, reverb flags to Effect2Parameters[0]. Both direct-sound
		/// flags use code 3 and the other two code 1; a tag outside the switch leaves code and
		/// value at 0, which are still sent when online.
		/// </summary>
		private void PhaseChanged(object obj)
		{
			if (!IsChanged)
			{
				return;
			}
			string data = obj.ToString();
			byte register = 0;
			ushort Gvalue = 0;
			int index = 0;
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
				index = 1;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
			}
			switch (data)
			{
				case "Reverb":
					register = 1;
					Gvalue = (ushort)this.ReverbParameters.ReverbPhase;
					GlobalParameter.Instance.Effect2Parameters[0].ReverbPhase = Gvalue;
					break;
				case "ReverbDirectSound":
					register = 3;
					Gvalue = (ushort)this.ReverbParameters.ReverbDirectSoundPhase;
					GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSoundPhase = Gvalue;
					break;
				case "EchoDirectSound":
					register = 3;
					Gvalue = (ushort)this.EchoParameters.EchoDirectSoundPhase;
					GlobalParameter.Instance.Effect1Parameters[index].EchoDirectSoundPhase = Gvalue;
					break;
				case "EchoPhase":
					register = 1;
					Gvalue = (ushort)this.EchoParameters.EchoPhase;
					GlobalParameter.Instance.Effect1Parameters[index].EchoPhase = Gvalue;
					break;
				default:
					break;
			}
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, register, [Gvalue], ReadWriteEnums.WriteCtl);
			}
			IsChanged = true;
		}

		/// <summary>
		/// Restores the spectrum state from the saved settings and reloads the current mode's
		/// values with the gate closed. When the spectrum is on, the capture service's ModuleName
		/// is set to this panel's name.
		/// </summary>
		private void UpdateControlRegion(MenuModel model)
		{
			IsChanged = false;
			SpectrumOnOff = Settings.Default.SpectrumOnOff;
			if (SpectrumOnOff)
			{
				this.soundCaptureSerive.ModuleName = EQParam.Name;
			}
			IsCapture = Settings.Default.CaptureSpectrum;
			EffectModeChanged();
			IsChanged = true;
		}

		//旁路
		private void ByPassChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			// Charts are redrawn first; the flag is then stored in the block's AllEQParam entry
			// and sent as 1 or 0, with code 0x0D in blocks 5 and 6 and 0x0A in block 7.
			Aggregator.GetEvent<UpdateChatViewEvent>().Publish(this.EQParam.Name);
			//回声和混响参数修改
			byte register = 0x0D;
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				register = 0x0A;
			}
			GlobalParameter.Instance.AllEQParam[addr].ByBass = EQParam.ByBass;
			if (CommunicationFactory.communication.IsOnline)
			{
				ushort val = (ushort)(EQParam.ByBass ? 1 : 0);
				CommunicationFactory.communication.SendCommand(addr, register, [val], ReadWriteEnums.WriteCtl);
			}
		}

		//滤波器复位
		private void ResetChanged()
		{

			// Returns every band of the current block to QValue 1, SValue 1, gain 0, PEQ_T 1 and
			// its default frequency, in EQParam and in AllEQParam, with the gate closed so these
			// writes are not sent one by one. A single EqualizerReset command carrying the block
			// number 5, 6 or 7 is sent instead. Mode 2 also reloads the reverb values from
			// Effect2Parameters[0].
			IsChanged = false;
			byte Gindex = 5;
			byte addr = 5;
			if (this.EffectMode == 1)
			{
				addr = 6;
				Gindex = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				Gindex = 7;
				GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.Effect2Parameters[0], this.ReverbParameters);
			}
			for (int i = 0; i < EQParam.AmountOfDot; i++)
			{
				EQParam.GFQT[i].QValue = 1.0f;
				EQParam.GFQT[i].SValue = 1.0f;
				EQParam.GFQT[i].Gain = 0.0f;
				EQParam.GFQT[i].PEQ_T = 1;
				EQParam.GFQT[i].Freq = frequencies[i];

				GlobalParameter.Instance.AllEQParam[addr].GFQT[i].QValue = 1.0f;
				GlobalParameter.Instance.AllEQParam[addr].GFQT[i].SValue = 1.0f;
				GlobalParameter.Instance.AllEQParam[addr].GFQT[i].Gain = 0.0f;
				GlobalParameter.Instance.AllEQParam[addr].GFQT[i].PEQ_T = 1;
				GlobalParameter.Instance.AllEQParam[addr].GFQT[i].Freq = frequencies[i];

			}
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, Gindex, [1], ReadWriteEnums.WriteCtl);
			}
			IsChanged = true;
		}
		/// <summary>
		/// Loads the stored state of the selected block into the bound models with the gate closed.
		/// Modes 0 and 1 copy echo record 0 or 1, mode 2 copies reverb record 0, and each then
		/// copies the band and filter settings of block 5, 6 or 7.
		/// </summary>
		private void EffectModeChanged()
		{
			IsChanged = false;
			if (this.EffectMode != 2)
			{
				// EffectMode indexes the echo records directly, so mode 0 reads record 0 and mode
				// 1 record 1.
				GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.Effect1Parameters[EffectMode], this.EchoParameters);
			}
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.Effect2Parameters[0], this.ReverbParameters);
			}
			for (int i = 0; i < EQParam.AmountOfDot; i++)
			{
				// Bands of PEQ_T 2 or 3 show their stored SValue in the QValue field and other
				// types their QValue, so one slider carries whichever applies; QValueChanged
				// writes it back to the matching store.
				EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[addr].GFQT[i].PEQ_T;
				//SValue和QValue
				if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
					EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[addr].GFQT[i].SValue;
				else
					EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[addr].GFQT[i].QValue;
				EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[addr].GFQT[i].Gain;
				EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[addr].GFQT[i].Freq;
			}

			// Filter and bypass values come from the same block entry as the bands.
			EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[addr].H_VAL;
			EQParam.HType = GlobalParameter.Instance.AllEQParam[addr].HType;
			EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[addr].L_VAL;
			EQParam.LType = GlobalParameter.Instance.AllEQParam[addr].LType;
			EQParam.ByBass = GlobalParameter.Instance.AllEQParam[addr].ByBass;
			IsChanged = true;
		}

		//回声参数修改

		private void EchoVolumeChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			// Mode 0 writes block 5 and any other mode block 6; the value is stored in echo record
			// EffectMode.
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoVolume = this.EchoParameters.EchoVolume;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.EchoAVolume, [(ushort)EchoParameters.EchoVolume], ReadWriteEnums.WriteCtl);
			}
		}

		private void EchoDirectSoundChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoDirectSound = this.EchoParameters.EchoDirectSound;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.EchoADirectSound, [(ushort)EchoParameters.EchoDirectSound], ReadWriteEnums.WriteCtl);
			}
		}
		private void EchoPreDelayChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoPreDelay = this.EchoParameters.EchoPreDelay;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.EchoAPreDelay, [(ushort)EchoParameters.EchoPreDelay], ReadWriteEnums.WriteCtl);
			}
		}
		private void EchoDelayTimeChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			// The gate is closed because the next line writes EchoDelayTime back to the bound
			// model.
			IsChanged = false;
			// The stored value is halved and doubled to match what is sent: the device gets half
			// the delay, so 124 is stored as 124 and sent as 62.
			EchoParameters.EchoDelayTime = (EchoParameters.EchoDelayTime / 2) * 2;
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoDelayTime = this.EchoParameters.EchoDelayTime;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.EchoADelayTime, [(ushort)(EchoParameters.EchoDelayTime / 2)], ReadWriteEnums.WriteCtl);
			}
			IsChanged = true;
		}
		private void EchoRepeatRatioChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoRepeatRatio = this.EchoParameters.EchoRepeatRatio;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.EchoARepeatRatio, [(ushort)EchoParameters.EchoRepeatRatio], ReadWriteEnums.WriteCtl);
			}
		}
		private void RightChannelPreDelayChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].RightChannelPreDelay = this.EchoParameters.RightChannelPreDelay;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.RightChannelPreDelay, [(ushort)EchoParameters.RightChannelPreDelay], ReadWriteEnums.WriteCtl);
			}
		}
		private void RightChannelDelayChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			byte addr = EffectMode == 0 ? (byte)5 : (byte)6;
			GlobalParameter.Instance.Effect1Parameters[EffectMode].RightChannelDelay = this.EchoParameters.RightChannelDelay;
			if (CommunicationFactory.communication.IsOnline)
			{
				// The device value is offset by 50: a delay of 0 is sent as 50 and 30 as 80.
				CommunicationFactory.communication.SendCommand(addr, EchoParameterId.RightChannelDelay, [(ushort)(EchoParameters.RightChannelDelay + 50)], ReadWriteEnums.WriteCtl);
			}
		}

		private void ReverbVolumeChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			// Reverb settings always go to block 7 and reverb record 0, whatever EffectMode holds.
			GlobalParameter.Instance.Effect2Parameters[0].ReverbVolume = this.ReverbParameters.ReverbVolume;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand((byte)7, ReverbParameterId.ReverbVolume, [(ushort)ReverbParameters.ReverbVolume], ReadWriteEnums.WriteCtl);
			}
		}
		private void ReverbDirectSoundChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSound = this.ReverbParameters.ReverbDirectSound;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand((byte)7, ReverbParameterId.ReverbDirectSound, [(ushort)ReverbParameters.ReverbDirectSound], ReadWriteEnums.WriteCtl);
			}
		}
		private void ReverbPreDelayChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			// The gate is closed around the store and send; the device receives half the
			// pre-delay, so 40 is sent as 20.
			IsChanged = false;
			GlobalParameter.Instance.Effect2Parameters[0].ReverbPreDelay = this.ReverbParameters.ReverbPreDelay;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand((byte)7, ReverbParameterId.ReverbPreDelay, [(ushort)(ReverbParameters.ReverbPreDelay / 2)], ReadWriteEnums.WriteCtl);
			}
			IsChanged = true;
		}
		private void ReverbTimeChanged()
		{
			if (!IsChanged)
			{
				return;
			}
			GlobalParameter.Instance.Effect2Parameters[0].ReverbTime = this.ReverbParameters.ReverbTime;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand((byte)7, ReverbParameterId.ReverbTime, [(ushort)ReverbParameters.ReverbTime], ReadWriteEnums.WriteCtl);
			}
		}

		//打开或则关闭频谱
		private void OpenOrCloseSpectrum()
		{
			try
			{
				// SpectrumOnOff already holds the requested state. Turning on names this panel as
				// the capture service's module and starts it; turning off forces capture off,
				// stops the service and saves the capture flag as false.
				if (SpectrumOnOff)
				{
					this.soundCaptureSerive.ModuleName = EQParam.Name;
					soundCaptureSerive.Start();
				}
				else
				{
					IsCapture = false; //强制转为false
					this.soundCaptureSerive.Stop();
					Settings.Default.CaptureSpectrum = IsCapture;
				}
				// The state is saved and published with ShowSpectrumEvent only when the start or
				// stop did not throw.
				Settings.Default.SpectrumOnOff = SpectrumOnOff;
				Aggregator.GetEvent<ShowSpectrumEvent>().Publish(this.SpectrumOnOff);
			}
			catch (Exception)
			{
				// Any exception, such as a start with no recording device, switches the spectrum
				// off in the view and in the settings, then shows the message in Chinese when
				// NLogConfig.Lang is 0 and in English otherwise.
				SpectrumOnOff = false;
				Settings.Default.SpectrumOnOff = false;
				string oMeg = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
				string _Title = NLogConfig.Lang == 0 ? "错误" : "Error";
				MaterialMessageBox.ShowError(oMeg, _Title, false);
			}
		}
		//捕捉频谱
		private void CaptureSpectrum()
		{
			try
			{
				// Capture needs the spectrum on; otherwise the toggle is reset to false and an
				// error is shown.
				if (!SpectrumOnOff)
				{
					IsCapture = false;
					string oMeg = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
					string _Title = NLogConfig.Lang == 0 ? "错误" : "Error";
					MaterialMessageBox.ShowError(oMeg, _Title, false);
					return;
				}
				// With the service running, a true IsCapture pauses it and false restarts it, and
				// the flag is then saved; if the service is not started nothing changes and the
				// flag is not saved.
				if (this.soundCaptureSerive.IsStart)
				{

					if (IsCapture)
					{
						this.soundCaptureSerive.Pause();

					}
					else
					{
						this.soundCaptureSerive.ReStart();
					}
					Settings.Default.CaptureSpectrum = IsCapture;
				}
			}
			catch (Exception)
			{
				string oMeg = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
				string _Title = NLogConfig.Lang == 0 ? "错误" : "Error";
				MaterialMessageBox.ShowError(oMeg, _Title, false);
			}
		}

		private void H_VALChanged()//高频频率
		{
			if (!IsChanged)
			{
				return;
			}
			// 200 lies outside the band range, so SelectedItem is kept and SetPEQColor receives
			// 200.
			PEQ_N = 200;
			Aggregator.GetEvent<UpdateChatViewEvent>().Publish(this.EQParam.Name);
			byte register = 12;
			byte addr = 5;
			if (this.EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				register = 9;
			}
			GlobalParameter.Instance.AllEQParam[addr].H_VAL = this.EQParam.H_VAL;
			if (CommunicationFactory.communication.IsOnline)
			{
				// The device takes the index of the FreqTable entry closest to the chosen
				// frequency, not the frequency itself.
				ushort Gvalue = (ushort)(GlobalParameter.Instance.FindClosestIndex(EQParam.H_VAL, ValuesTab.FreqTable));
				CommunicationFactory.communication.SendCommand(addr, register, [Gvalue], ReadWriteEnums.WriteCtl);
			}
		}

		private void HTypeChanged()//高频模式
		{
			if (!IsChanged)
			{
				return;
			}
			// Unlike the frequency handlers this leaves PEQ_N unchanged; the type number is sent
			// as is with code 11, or 8 in block 7.
			Aggregator.GetEvent<UpdateChatViewEvent>().Publish(this.EQParam.Name);
			//回声和混响参数修改
			byte register = 11;
			byte addr = 5;
			if (this.EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				register = 8;
			}
			GlobalParameter.Instance.AllEQParam[addr].HType = this.EQParam.HType;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, register, [(ushort)EQParam.HType], ReadWriteEnums.WriteCtl);
			}
		}

		private void L_VALChanged()//低频频率
		{
			if (!IsChanged)
			{
				return;
			}
			// Both low filter handlers set 100, the same out-of-range treatment the high frequency
			// gets with 200.
			PEQ_N = 100;
			Aggregator.GetEvent<UpdateChatViewEvent>().Publish(this.EQParam.Name);
			byte register = 10;
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				register = 7;
			}
			GlobalParameter.Instance.AllEQParam[addr].L_VAL = this.EQParam.L_VAL;
			if (CommunicationFactory.communication.IsOnline)
			{
				// Sent as the closest FreqTable index, as for the high filter.
				ushort Gvalue = (ushort)(GlobalParameter.Instance.FindClosestIndex(EQParam.L_VAL, ValuesTab.FreqTable));
				CommunicationFactory.communication.SendCommand(addr, register, [Gvalue], ReadWriteEnums.WriteCtl);
			}
		}
		private void LTypeChanged()//低频模式
		{
			if (!IsChanged)
			{
				return;
			}
			PEQ_N = 100;
			Aggregator.GetEvent<UpdateChatViewEvent>().Publish(this.EQParam.Name);
			//回声和混响参数修改
			byte register = 9; //滤波模式
			byte addr = 5;
			if (EffectMode == 1)
				addr = 6;
			else if (EffectMode == 2)
			{
				addr = 7;
				register = 6;
			}
			GlobalParameter.Instance.AllEQParam[addr].LType = this.EQParam.LType;
			if (CommunicationFactory.communication.IsOnline)
			{
				CommunicationFactory.communication.SendCommand(addr, register, [(ushort)EQParam.LType], ReadWriteEnums.WriteCtl);
			}
		}

		private void GainValueChanged(object num)
		{
			if (num == null||!IsChanged)
			{
				return;
			}
			// The gate is closed because the gain is rounded and written back to the band below.
			IsChanged = false;
			PEQ_N = Convert.ToInt32(num.ToString()) - 1; //发来的是PEQ序号1-8
			// Gain snaps to steps of 0.2: 3.33 gives round(16.65) * 0.2 = 3.4.
			EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(this.EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
			// For band 3 (PEQ_N 2) the code is 16 + 10 = 26 in blocks 5 and 6, and 13 + 10 = 23 in
			// block 7.
			byte register = (byte)(16 + PEQ_N * 5);
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
				register = (byte)(13 + PEQ_N * 5);
			}
			GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].Gain = this.EQParam.GFQT[PEQ_N].Gain;
			if (CommunicationFactory.communication.IsOnline)
			{
				// Sent as steps of 0.2 above -24: a gain of -24 sends 0, 0 sends 120 and 3.4 sends
				// 137.
				ushort Gvalue = (ushort)(Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2));
				CommunicationFactory.communication.SendCommand(addr, register, [Gvalue], ReadWriteEnums.WriteCtl);
			}
			IsChanged = true;
		}
		private void QValueChanged(object obj)
		{
			if (obj == null||!IsChanged)
			{
				return;
			}
			PEQ_N = Convert.ToInt32(obj.ToString()) - 1; //发来的是PEQ序号1-8
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				addr = 7;
			}

			byte register;
			// Types 0 and 1 store the slider value as QValue; other types store it as SValue,
			// capped at 2.0, with a code one higher.
			if (this.EQParam.GFQT[PEQ_N].PEQ_T == 0 || this.EQParam.GFQT[PEQ_N].PEQ_T == 1)
			{
				//QValue
				GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].QValue = this.EQParam.GFQT[PEQ_N].QValue;
				if (this.EffectMode != 2)
				{
					register = (byte)(17 + PEQ_N * 5);
				}
				else
					register = (byte)(14 + PEQ_N * 5);
			}
			else
			{
				//SValue 特点
				if (EQParam.GFQT[PEQ_N].QValue >= 2)
				{
					EQParam.GFQT[PEQ_N].QValue = 2.0f;
				}


				GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].SValue = this.EQParam.GFQT[PEQ_N].QValue;
				if (this.EffectMode != 2)
				{
					register = (byte)(18 + PEQ_N * 5);
				}
				else
					register = (byte)(15 + PEQ_N * 5);
			}
			if (CommunicationFactory.communication.IsOnline)
			{
				// Either way the device gets the index of the EQ_QTab entry closest to the slider
				// value.
				ushort index = (ushort)GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].QValue, ValuesTab.EQ_QTab);
				CommunicationFactory.communication.SendCommand(addr, register, [index], ReadWriteEnums.WriteCtl);
			}


		}
		private void FreqValueChanged(object obj)
		{
			if (obj == null||!IsChanged)
			{
				return;
			}
			PEQ_N = Convert.ToInt32(obj.ToString()) - 1; //发来的是PEQ序号1-8
			// Band n uses frequency code 15+5n, so 25 for PEQ_N 2, or 12+5n in block 7.
			byte register = (byte)(15 + PEQ_N * 5);
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				register = (byte)(12 + PEQ_N * 5);
				addr = 7;
			}
			GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].Freq = this.EQParam.GFQT[PEQ_N].Freq;
			if (CommunicationFactory.communication.IsOnline)
			{
				// The band frequency is sent as its closest FreqTable index.
				ushort Gvalue = (ushort)(GlobalParameter.Instance.FindClosestIndex(EQParam.GFQT[PEQ_N].Freq, ValuesTab.FreqTable));
				CommunicationFactory.communication.SendCommand(addr, register, [Gvalue], ReadWriteEnums.WriteCtl);
			}

		}

		/// <summary>
		/// The band's new type is already in EQParam. Before it is stored, the slider value is
		/// reloaded from the stored SValue for types 2 and 3 or the stored QValue otherwise, so
		/// each family keeps its own value; the type number is then sent with code 14+5n, or 11+5n
		/// in block 7.
		/// </summary>
		private void PEQ_TChanged(object obj)
		{
			if (obj == null||!IsChanged)
			{
				return;
			}
			PEQ_N = Convert.ToInt32(obj.ToString()) - 1; //发来的是PEQ序号1-8

			byte register = (byte)(14 + PEQ_N * 5);
			byte addr = 5;
			if (EffectMode == 1)
			{
				addr = 6;
			}
			else if (EffectMode == 2)
			{
				register = (byte)(11 + PEQ_N * 5);
				addr = 7;
			}
			//回声和混响参数修改
			if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
			{
				EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].SValue;
			}
			else
			{
				EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].QValue;
			}

			GlobalParameter.Instance.AllEQParam[addr].GFQT[PEQ_N].PEQ_T = this.EQParam.GFQT[PEQ_N].PEQ_T;
			if (CommunicationFactory.communication.IsOnline)
			{
				ushort Gvalue = (ushort)(EQParam.GFQT[PEQ_N].PEQ_T);
				CommunicationFactory.communication.SendCommand(addr, register, [Gvalue], ReadWriteEnums.WriteCtl);
			}
		}
	}
}
