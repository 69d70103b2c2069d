/*
 * Drives a serial device through a request/reply protocol: each public getter or setter builds one
 * command, passes it to _Send, and decodes the reply bytes into an int, a string, a seconds count
 * or an ACK flag. Open configures the port at 9600 baud with 250 ms timeouts and optionally starts
 * a worker thread. It reports success only when the device answers a model query, so a port is
 * accepted only if something on it replies to the protocol. Numbers travel mostly as zero-padded
 * ASCII digits, and times as two-digit minute and second pairs. The private helpers at the end
 * convert both ways. In threaded mode, requests are handed as AlrenexStack objects to a worker
 * thread that calls Read on them.
 */
using ElnoBex.Config;
using ElnoBex.Visual.Dialog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace ElnoBex.Serial
{
	public class AlrenexSerial : IDisposable
	{
		/// <summary>
		/// First byte of every outgoing frame built by _Send.
		/// </summary>
		private const byte _STX_SEND = 0x1B;
		/// <summary>
		/// A reply starting with this byte is read as function, length, payload and checksum; any
		/// other first byte leaves the returned payload empty.
		/// </summary>
		private const byte _STX_RECV = 0x03;

		/// <summary>
		/// Loop flag for the worker thread: Open sets it before starting the thread, and Close
		/// clears it so the loop ends after its current pass.
		/// </summary>
		private bool _threadcontinue;
		private System.IO.Ports.SerialPort _serial = null;
		private Thread _thread = null;
		/// <summary>
		/// Pending requests for the worker; as a stack, the most recently pushed request is popped
		/// first when several are waiting.
		/// </summary>
		private ConcurrentStack<AlrenexStack> _stack = new ConcurrentStack<AlrenexStack>();

		/// <summary>
		/// Port name stored by TryOpen and used by every later Open.
		/// </summary>
		private string _port;
		/// <summary>
		/// When true, _Send delegates to _SendThread, and Open and Close start and stop the worker
		/// thread.
		/// </summary>
		private bool _threaded;
		
		/// <summary>
		/// Device model text from the last Open; null when that query failed.
		/// </summary>
		public string Model;

		public AlrenexSerial()
		{
			_threaded = false;
		}

		/// <summary>
		/// Dispose only calls Close, so a using block stops the worker and releases the port.
		/// </summary>
		public void Dispose()
		{
			Close();
		}

		/// <summary>
		/// Clears the loop flag and joins the worker before the port is closed and disposed, then
		/// nulls _serial so IsOpen and _Send treat the port as gone. Calling it again does nothing
		/// more, since each step checks for null or a live thread.
		/// </summary>
		public void Close()
		{
			if ( _threaded ) {
				_threadcontinue = false;

				if ( _thread != null && _thread.IsAlive ) {
					_thread.Join();
				}
			}
			
			if ( _serial != null ) {
				_serial.Close();
				_serial.Dispose();
				_serial = null;
			}
		}

		public bool IsOpen()
		{
			if ( _serial == null ) return false;
			if ( _serial.IsOpen == false ) return false;

			return true;
		}

		/// <summary>
		/// Returns true at once if the port is already open; otherwise it clears any leftover state
		/// and builds a fresh port.
		/// </summary>
		public bool Open()
		{
			if ( _serial != null && _serial.IsOpen ) return true;
			Close();

			_serial = new System.IO.Ports.SerialPort();
			_serial.PortName = _port;
			_serial.BaudRate = 9600;
			_serial.ReadTimeout = 250;
			_serial.WriteTimeout = 250;
			_serial.ErrorReceived += _serial_ErrorReceived;

			if ( _threaded ) {
				_threadcontinue = true;

				// The worker calls Read on at most one popped request per pass and sleeps
				// Conf.SerialLatency after every pass, so a request can wait up to one latency
				// period before being served.
				_thread = new Thread(() =>
				{
					AlrenexStack c = null;

					while ( _threadcontinue ) {
						if ( _stack.TryPop(out c) ) {
							c.Read();
						}

						Thread.Sleep(Conf.SerialLatency);
					}
				});

				_thread.Start();
			}

			// A missing or busy port counts as a failed open, so TryOpen returns false for it.
			try {
				_serial.Open();
			} catch ( Exception e ) {
				if ( Conf.SerialDebug ) {
					Conf.SerialDebugAppendLine("{0}", e);
				}

				Close();
				return false;
			}

			// The model query doubles as a handshake: a port that opens but gives no usable reply
			// is closed again, and Open returns false.
			Model = GetModelVersion();

			if ( Model == null ) {
				Close();
			}

			return Model != null;
		}

		/// <summary>
		/// Probes a port: opens it, runs the handshake in Open, then closes it again, leaving _port
		/// set so a later Open reuses the same name.
		/// </summary>
		public bool TryOpen(string port)
		{
			_port = port;

			if ( Open() == false ) return false;
			Close();

			return true;
		}

		/// <summary>
		/// Returns true when status is null, meaning no reply, or when all bits of at least one
		/// defined ALRENEX_STATUS_INFO value are present in it.
		/// </summary>
		public bool AlrenexStatusInfoAsError(ALRENEX_STATUS_INFO? status)
		{
			if ( status == null ) return true;

			foreach ( ALRENEX_STATUS_INFO s in Enum.GetValues(typeof(ALRENEX_STATUS_INFO)) ) {
				if ( (s & status) == s ) return true;
			}

			return false;
		}
		
		/// <summary>
		/// Getters send one request with no ACK exchange, return null for a failed or empty reply,
		/// and otherwise decode the payload.
		/// </summary>
		public ALRENEX_CYCLE_INFO? GetCycleInfo()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_CYCLE_INFO);

			if ( ba == null || ba.Length == 0 ) return null;

			return (ALRENEX_CYCLE_INFO) ba[0];
		}
		public ALRENEX_STATUS_INFO? GetStatusInfo()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_STATUS_INFO);

			if ( ba == null || ba.Length == 0 ) return null;

			return (ALRENEX_STATUS_INFO) ba[0];
		}
		public string GetModelVersion()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_MODEL_INFO);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToStr(ba);
		}

		/// <summary>
		/// Reads the first three payload bytes as piloted mode, step count and current step.
		/// </summary>
		public SelectMode GetSelectedMode()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_SELECTMODE_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return new SelectMode()
			{
				PilotedMode = Convert.ToInt32(ba[0]),
				NumberOfStep = Convert.ToInt32(ba[1]),
				CurrentStep = Convert.ToInt32(ba[2]),
			};
		}
		public class SelectMode
		{
			public int PilotedMode;
			public int NumberOfStep;
			public int CurrentStep;
		}
		/// <summary>
		/// Setters use recv_ack, so the device answers with a single byte: the result is true if it
		/// is ACK, false for any other byte, and null if nothing arrived. The step count is sent
		/// minus one, so numberOfStep 3 goes out as byte 2. Convert.ToByte throws OverflowException
		/// outside 0 to 255, so numberOfStep 0 throws before anything is sent.
		/// </summary>
		public bool? SetSelectedMode(int pilotedMode, int numberOfStep)
		{
			var pilotedModeByte = Convert.ToByte(pilotedMode);
			var numberOfStepByte = Convert.ToByte(numberOfStep - 1);

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_SELECTMODE_VAL, false, true, new[] { pilotedModeByte, numberOfStepByte });

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		/// <summary>
		/// The step index goes out as one raw byte, and the reply is read as ASCII decimal text.
		/// </summary>
		public int? GetHeaterStep(int step)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TEMP_PILOTE_VAL, false, false, new[] { Convert.ToByte(step) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		/// <summary>
		/// Payload is the raw step byte followed by the temperature as three ASCII digits; for
		/// example, step 2 and temp 180 give 0x02 0x31 0x38 0x30.
		/// </summary>
		public bool? SetHeaterStep(int step, int temp)
		{
			List<byte> list = new List<byte>() { Convert.ToByte(step) };
			list.AddRange(_IntToBytesStr(temp));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TEMP_PILOTE_VAL, false, true, list.ToArray());

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetTimeStep(int step)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TIME_PILOTE_VAL, false, false, new[] { Convert.ToByte(step) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesToSec(ba);
		}
		/// <summary>
		/// Payload is the raw step byte followed by four ASCII digits MMSS; sec 125 adds "0205".
		/// </summary>
		public bool? SetTimeStep(int step, int sec)
		{
			List<byte> list = new List<byte>() { Convert.ToByte(step) };
			list.AddRange(_SecToBytes(sec));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TIME_PILOTE_VAL, false, true, list.ToArray());

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetReferenceProbe()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_SONDEPRIM_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		/// <summary>
		/// The probe number is sent as one ASCII character; a longer number is cut to its first
		/// digit, so 12 goes out as "1".
		/// </summary>
		public bool? SetReferenceProbe(int probe)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_SONDEPRIM_VAL, false, true, _IntToBytesStr(probe, 1));

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetInternalProbeAdjust()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_ADJUSTSI_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		/// <summary>
		/// Sent as two ASCII characters, zero padded: 7 becomes "07".
		/// </summary>
		public bool? SetInternalProbeAdjust(int value)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_ADJUSTSI_VAL, false, true, _IntToBytesStr(value, 2));

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetExternalProbeAdjust()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_ADJUSTSE_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		public bool? SetExternalProbeAdjust(int value)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_ADJUSTSE_VAL, false, true, _IntToBytesStr(value, 2));

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetPreheating()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_PREC_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		/// <summary>
		/// The preheating temperature goes out as three zero-padded ASCII digits.
		/// </summary>
		public bool? SetPreheating(int temp)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_PREC_VAL, false, true, _IntToBytesStr(temp, 3));

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetHeaterCycle1(int program)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TEMP_CYCLE1_VAL, false, false, new[] { Convert.ToByte(program) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		public bool? SetHeaterCycle1(int program, int temp)
		{
			List<byte> list = new List<byte>() { Convert.ToByte(program) };
			list.AddRange(_IntToBytesStr(temp));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TEMP_CYCLE1_VAL, false, true, list.ToArray());
			
			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetHeaterCycle2(int program)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TEMP_CYCLE2_VAL, false, false, new[] { Convert.ToByte(program) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesStrToInt(ba);
		}
		public bool? SetHeaterCycle2(int program, int temp)
		{
			List<byte> list = new List<byte>() { Convert.ToByte(program) };
			list.AddRange(_IntToBytesStr(temp));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TEMP_CYCLE2_VAL, false, true, list.ToArray());

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetTimeCycle1(int program)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TIME_CYCLE1_VAL, false, false, new[] { Convert.ToByte(program) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesToSec(ba);
		}
		public bool? SetTimeCycle1(int program, int sec)
		{
			List<byte> list = new List<byte>() { Convert.ToByte(program) };
			list.AddRange(_SecToBytes(sec));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TIME_CYCLE1_VAL, false, true, list.ToArray());

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetTimeCycle2(int program)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TIME_CYCLE2_VAL, false, false, new[] { Convert.ToByte(program) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesToSec(ba);
		}
		public bool? SetTimeCycle2(int program, int sec)
		{
			List<byte> list = new List<byte>() { Convert.ToByte(program) };
			list.AddRange(_SecToBytes(sec));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TIME_CYCLE2_VAL, false, true, list.ToArray());

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		public int? GetTimeFanEnd()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_TIME_VENTEND_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesToSec(ba);
		}
		/// <summary>
		/// The fan end time is sent as MMSS ASCII with no index byte in front.
		/// </summary>
		public bool? SetTimeFanEnd(int sec)
		{
			List<byte> list = new List<byte>();
			list.AddRange(_SecToBytes(sec));

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_TIME_VENTEND_VAL, false, true, list.ToArray());

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		/// <summary>
		/// Unlike the other getters, this reply is decoded as a binary integer by _BytesToInt
		/// rather than as ASCII text.
		/// </summary>
		public int? GetSelectedProgram()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_GET_SELECTPRG_VAL);

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesToInt(ba);
		}
		public bool? SetSelectedProgram(int program)
		{
			var programByte = Convert.ToByte(program);

			byte[] ba = _Send(ALRENEX_FUNCTION.FT_SET_SELECTPRG_VAL, false, true, new[] { programByte });

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		/// <summary>
		/// Start and stop carry no payload, so the frame is start byte, function, 0, checksum.
		/// </summary>
		public bool? StartExecution()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_START_EXE, false, true);

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}
		public bool? StopExecution()
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_STOP_EXE, false, true);

			if ( ba == null || ba.Length == 0 ) return null;

			return ba[0] == (byte) ALRENEX_ACK.ACK;
		}

		/// <summary>
		/// An empty reply is not filtered here; it reaches _BytesStrToInt, which cannot parse it,
		/// shows the error dialog and returns null.
		/// </summary>
		public int? GetSondeTemp(int sonde)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_L_TEMP_VAL, false, false, new[] { Convert.ToByte(sonde) });

			if ( ba == null ) return null;

			return _BytesStrToInt(ba);
		}
		public int? GetSondeTime(int sonde)
		{
			byte[] ba = _Send(ALRENEX_FUNCTION.FT_L_TIME_VAL, false, false, new[] { Convert.ToByte(sonde) });

			if ( ba == null || ba.Length == 0 ) return null;

			return _BytesToSec(ba);
		}


		/// <summary>
		/// Sums the function value, the payload length and the payload bytes in byte arithmetic,
		/// wrapping past 255. For a function value of 0x10 with payload 0x01 0x02: 0x10 + 2 + 1 + 2
		/// = 0x15. With no payload, only the function value is used.
		/// </summary>
		private byte _Checksum(ALRENEX_FUNCTION function, byte[] data = null)
		{
			byte cs = (byte) function;

			if ( data != null && data.Length != 0 ) {
				cs += (byte) data.Length;
				foreach ( byte c in data ) {
					cs += c;
				}
			}

			return cs;
		}

		/// <summary>
		/// With recv_ack and at least one byte, a reply is valid when that byte is ACK. Otherwise
		/// the received checksum is compared with one recomputed over the function and payload, and
		/// an empty list with recv_ack also takes that branch.
		/// </summary>
		private bool _IsValid(ALRENEX_FUNCTION function, bool recv_ack, List<byte> bts, byte checksum)
		{
			if ( recv_ack && bts.Count() > 0 ) {
				return bts[0] == (byte) ALRENEX_ACK.ACK;
			} else {
				return checksum == _Checksum(function, bts.ToArray());
			}
		}

		/// <summary>
		/// Sends one frame: start byte, function, payload length (0 if none), payload, checksum.
		/// Returns null on a write or read failure or timeout, or on a framed reply whose checksum
		/// does not match. Otherwise it returns the ACK byte, or the reply payload, which is empty
		/// if the reply did not start with _STX_RECV.
		/// </summary>
		private byte[] _Send(ALRENEX_FUNCTION function, bool send_ack = false, bool recv_ack = false, byte[] parameters = null)
		{
			if ( _threaded ) {
				return _SendThread(function, send_ack, recv_ack, parameters);
			}

			if ( _serial == null || _serial.IsOpen == false ) return null;

			var recv_l = 0;

			byte cs = 0;
			byte s;

			List<byte> list = new List<byte>();

			s = _STX_SEND;
			list.Add(s);
			list.Add((byte) function);
			// A zero length byte marks a command without payload, and the checksum then covers
			// only the function.
			if ( parameters == null || parameters.Length == 0 ) {
				list.Add((byte) 0);
			} else {
				list.Add(Convert.ToByte(parameters.Length));
				list.AddRange(parameters);
			}
			cs = _Checksum(function, parameters);
			list.Add(cs);

			try {
				if ( Conf.SerialDebug ) {
					var str = $"send : {s.ToString("X2")} {(byte) function:X2}";
					if ( parameters == null || parameters.Length == 0 ) {
						str += $" {(byte) 0:X2}";
					} else {
						str += $" {Convert.ToByte(parameters.Length):X2}";
					}

					str += $" [   {cs:X2}   ] (";

					if ( parameters != null ) {
						foreach ( byte pa in parameters ) {
							str += $" {pa:X2}";
						}
					}
					str += " )";

					Conf.SerialDebugAppendLine("{0}", str);
				}
				// Bytes left from an earlier reply are dropped, so they are not read as this one's.
				_serial.DiscardInBuffer();
				_serial.Write(list.ToArray(), 0, list.Count());
			} catch ( TimeoutException ) {
				return null;
			} catch ( Exception e ) {
				if ( Conf.SerialDebug ) {
					Conf.SerialDebugAppendLine("{0}", e);
				}

				return null;
			}

			list.Clear();

			try {
				// In ACK mode the reply is one byte; ReadByte times out after 250 ms if the device
				// stays silent, which ends in a null return.
				if ( recv_ack ) {
					list.Add((byte) _serial.ReadByte());

					if ( Conf.SerialDebug ) {
						Conf.SerialDebugAppendLine("recv : {0} # {1}", list[0].ToString("X2"), (ALRENEX_ACK) list[0]);
					}
				} else {
					if ( (s = (byte) _serial.ReadByte()) == _STX_RECV ) {
						// function is overwritten with the function byte the device echoes, so
						// later checksum checks use the reply's own function value.
						function = (ALRENEX_FUNCTION) (byte) _serial.ReadByte();
						recv_l = (byte) _serial.ReadByte();

						for ( int _ = 0; _ < recv_l; _++ ) {
							list.Add((byte) _serial.ReadByte());
						}

						cs = (byte) _serial.ReadByte();

						if ( Conf.SerialDebug ) {
							var str = $"recv : {s.ToString("X2")} {(byte) function:X2} {Convert.ToByte(recv_l):X2} [ {cs:X2}::{_Checksum(function, list.ToArray()):X2} ] (";
							foreach ( byte b in list ) {
								str += $" {b:X2}";
							}
							str += " )";

							Conf.SerialDebugAppendLine("{0}", str);
						}
					}
				}

				// With send_ack, the device's reply is answered with ACK if it validates and NACK
				// otherwise; whether it is returned is still decided by the check after the sleep.
				if ( send_ack ) {
					if ( _IsValid(function, recv_ack, list, cs) ) {
						_serial.Write(new[] { (byte) ALRENEX_ACK.ACK }, 0, 1);

						if ( Conf.SerialDebug ) {
							Conf.SerialDebugAppendLine("send : {0} # {1}", ((byte) ALRENEX_ACK.ACK).ToString("X2"), ALRENEX_ACK.ACK);
						}
					} else {
						_serial.Write(new[] { (byte) ALRENEX_ACK.NACK }, 0, 1);

						if ( Conf.SerialDebug ) {
							Conf.SerialDebugAppendLine("send : {0} # {1}", ((byte) ALRENEX_ACK.NACK).ToString("X2"), ALRENEX_ACK.NACK);
						}
					}
				}
			} catch ( TimeoutException ) {
				return null;
			} catch ( Exception e ) {
				if ( Conf.SerialDebug ) {
					Conf.SerialDebugAppendLine("{0}", e);
				}

				return null;
			}

			// Pauses Conf.SerialLatency after every completed exchange, before the next command
			// can be written.
			Thread.Sleep(Conf.SerialLatency);

			// Only framed replies are checksum-checked here: an ACK-mode byte is returned as is,
			// and an unframed reply returns an empty array that callers treat as no answer.
			if ( recv_ack == false && s == _STX_RECV && _IsValid(function, recv_ack, list, cs) == false ) return null;

			return list.ToArray();
		}
		/// <summary>
		/// Builds one AlrenexStack request over the current port, calls its Write, pushes it for
		/// the worker thread to Read, and blocks in WaitRead; a false from Write or WaitRead yields
		/// null.
		/// </summary>
		private byte[] _SendThread(ALRENEX_FUNCTION function, bool send_ack = false, bool recv_ack = false, byte[] parameters = null)
		{
			AlrenexStack c = new AlrenexStack(_serial, send_ack, recv_ack);

			if ( c.Write(function, parameters) == false ) return null;

			_stack.Push(c);

			if ( c.WaitRead() == false ) return null;

			return c.GetData();
		}

		/// <summary>
		/// Serial line errors are only logged, and only when debug output is on; they do not end
		/// the exchange in progress.
		/// </summary>
		private void _serial_ErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e)
		{
			if ( Conf.SerialDebug ) {
				Conf.SerialDebugAppendLine("ERROR {0}", e.EventType);
			}
		}

		/// <summary>
		/// Turns value into decimal ASCII digits padded with leading zeros to size: 45 with size 3
		/// gives "045", bytes 0x30 0x34 0x35. A number with more digits than size is cut to its
		/// leading characters, so 1234 becomes "123". On an exception it shows an error dialog and
		/// returns null.
		/// </summary>
		private static byte[] _IntToBytesStr(int value, int size = 3)
		{
			byte[] ret = null;
			try {
				ret = new byte[size];
				var str = value.ToString();
				while ( str.Length < size ) {
					str = "0" + str;
				}
				for ( var x = 0; x < size; x++ ) {
					ret[x] = Convert.ToByte(str[x]);
				}

				return ret;
			} catch ( Exception e ) {
				MessageDialog.ShowError(e.ToString());
			}

			return null;
		}
		/// <summary>
		/// Parses the bytes as ASCII decimal text, so 0x31 0x38 0x30 gives 180. Parse failures,
		/// including an empty array, show an error dialog and return null.
		/// </summary>
		private int? _BytesStrToInt(byte[] value)
		{
			if ( value == null ) return null;

			int? ret = null;
			try {
				ret = Int32.Parse(Encoding.ASCII.GetString(value, 0, value.Length));
			} catch ( Exception e ) {
				MessageDialog.ShowError(e.ToString());
			}

			return ret;
		}

		private string _BytesStrToStr(byte[] value)
		{
			if ( value == null ) return null;

			string ret = null;
			try {
				ret = Encoding.ASCII.GetString(value, 0, value.Length);
			} catch ( Exception e ) {
				MessageDialog.ShowError(e.ToString());
			}

			return ret;
		}

		/// <summary>
		/// Reads 1, 2, 4 or 8 bytes as a binary integer in the machine's byte order via
		/// BitConverter, with 2-byte values signed. Any other length returns null, and an 8-byte
		/// value outside the int range makes Convert.ToInt32 throw OverflowException.
		/// </summary>
		private int? _BytesToInt(byte[] value)
		{
			if ( value == null ) return null;

			switch ( value.Length ) {
			case 1:  return value[0];
			case 2:  return BitConverter.ToInt16(value, 0);
			case 4:  return BitConverter.ToInt32(value, 0);
			case 8:  return Convert.ToInt32(BitConverter.ToInt64(value, 0));
			default: return null;
			}
		}

		/// <summary>
		/// Encodes seconds as minutes then seconds, each zero padded to two ASCII digits, so 125
		/// gives "0205". Minutes above 99 add characters: 6000 gives "10000", five bytes.
		/// </summary>
		private byte[] _SecToBytes(int value)
		{
			byte[] ret = null;
			try {
				var str = string.Empty;
				var m = (value / 60).ToString();
				var s = (value % 60).ToString();

				while ( m.Length < 2 ) {
					m = "0" + m;
				}
				while ( s.Length < 2 ) {
					s = "0" + s;
				}

				str = m + s;

				ret = new byte[str.Length];

				for ( var x = 0; x < str.Length; x++ ) {
					ret[x] = Convert.ToByte(str[x]);
				}

				return ret;
			} catch ( Exception e ) {
				MessageDialog.ShowError(e.ToString());
			}

			return null;
		}
		/// <summary>
		/// Reads two-character ASCII groups from the right with weights 1, 60, 3600 and 86400. For
		/// "0205", x = 2 reads "05" times rev[0] for 5, and x = 0 reads "02" times rev[1] for 120,
		/// giving 125. A null or odd-length input returns -1 and an empty array returns 0. More
		/// than eight bytes, or a non-digit group, shows an error dialog and returns null.
		/// </summary>
		private int? _BytesToSec(byte[] value)
		{
			int ret;
			try {
				if ( value == null || value.Length % 2 != 0 ) return -1;

				var rev = new[] { 1, 60, 3600, 86400 };

				ret = 0;
				for ( var x = value.Length - 2; x >= 0; x -= 2 ) {
					ret += Int32.Parse(Encoding.ASCII.GetString(value, x, 2)) * rev[(value.Length - x) / 2 - 1];
				}

				return ret;
			} catch ( Exception e ) {
				MessageDialog.ShowError(e.ToString());
			}

			return null;
		}
	}
}
