/*
 * Frames one exchange with a device over a SerialPort. Write sends a packet: owner byte, function
 * code, byte count, parameters and checksum. Read blocks to take either a single ack byte or a
 * full reply packet, and can answer with ACK or NACK. WaitRead polls until Read has set its flag,
 * so a caller can wait while Read runs elsewhere. GetData hands out the collected bytes only after
 * a read that passes IsValid.
 */
using ElnoBex.Config;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace ElnoBex.Serial
{
    internal class AlrenexStack
    {
        /// <summary>
        /// Set at the end of Read even after a timeout or error, which is what ends WaitRead's
        /// loop.
        /// </summary>
        private bool _is_read;
        /// <summary>
        /// When true, Read expects one ack byte instead of a packet, and IsValid judges that byte.
        /// </summary>
        private bool _recv_ack;
        /// <summary>
        /// When true, Read answers every read with ACK or NACK according to IsValid.
        /// </summary>
        private bool _send_ack;

        private List<byte> _read_data;
        private ALRENEX_FUNCTION _function;
        /// <summary>
        /// Stays -1 until a packet header is read, so ToString's loop runs zero times before that.
        /// </summary>
        private int _function_size;
        private byte _checksum;

        private SerialPort _serial;

        public AlrenexStack(SerialPort serial, bool send_ack, bool recv_ack)
        {
            _serial = serial;

            _is_read = false;
            _recv_ack = recv_ack;
            _send_ack = send_ack;

            _read_data = new List<byte>();
            _function_size = -1;
            _checksum = 0;
        }

        public byte[] GetData()
        {
            if (!_is_read)
            {
                return null;
            }

            if (!IsValid())
            {
                return null;
            }

            return _read_data.ToArray();
        }

        public bool Write(ALRENEX_FUNCTION function, byte[] parameters = null)
        {
            if (_serial == null || !_serial.IsOpen)
            {
                return false;
            }

            List<byte> buffer = new List<byte>();
            buffer.Add((byte)ALRENEX_OWNER.PC);             //STX
            buffer.Add((byte)function);                     //Function Code

            // With no parameters the count byte is zero and nothing follows. Convert.ToByte throws
            // OverflowException for more than 255 parameters, before anything is sent.
            if (parameters == null || parameters.Length == 0)
            {
                buffer.Add(0x0);                            //Function Byte Count (w/o STX, ETX)
            }
            else
            {
                buffer.Add(Convert.ToByte(parameters.Length));
                buffer.AddRange(parameters);
            }

            // Example: function 0x10 with parameters {0x01, 0x02} gives 0x10 + 0x02 + 0x01 + 0x02
            // = 0x15. With no parameters the sum is the function code alone.
            buffer.Add(Checksum(function, parameters));   //SUM

            try
            {
                _serial.Write(buffer.ToArray(), 0, buffer.Count());

                if (Conf.SerialDebug)
                {
                    string text = "send ";

                    foreach (byte value in buffer)
                    {
                        text += string.Format("{0} ", value.ToString("X2"));
                    }

                    Conf.SerialDebugAppendLine("{0}", text);
                }
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (Exception e)
            {
                if (Conf.SerialDebug)
                {
                    Conf.SerialDebugAppendLine("{0}", e);
                }

                return false;
            }

            return true;
        }

        public bool WaitRead()
        {
            // Busy-waits in 1 ms sleeps. Closing the port ends the wait with false.
            while (_serial != null && _serial.IsOpen && !_is_read)
            {
                Thread.Sleep(1);
            }

            if (_serial == null || !_serial.IsOpen)
            {
                return false;
            }

            return true;
        }

        public bool Read()
        {
            if (_serial == null || !_serial.IsOpen)
            {
                return false;
            }

            try
            {
                if (_recv_ack)
                {
                    _read_data.Add((byte)_serial.ReadByte());

                    if (Conf.SerialDebug)
                    {
                        Conf.SerialDebugAppendLine("recv : {0}", (ALRENEX_ACK)_read_data[0]);
                    }
                }
                else if ((byte)_serial.ReadByte() == (byte)ALRENEX_OWNER.ALRENEX) //STX
                {
                    _function = (ALRENEX_FUNCTION)(byte)_serial.ReadByte();
                    _function_size = (byte)_serial.ReadByte();

                    for (int i = 0; i < _function_size; ++i)
                    {
                        _read_data.Add((byte)_serial.ReadByte());
                    }

                    _checksum = (byte)_serial.ReadByte();

                    if (Conf.SerialDebug)
                    {
                        Conf.SerialDebugAppendLine("recv : {0}", this);
                    }
                }

                if (_send_ack)
                {
                    if (IsValid())
                    {
                        _serial.Write(new byte[] { (byte)ALRENEX_ACK.ACK }, 0, 1);

                        if (Conf.SerialDebug)
                        {
                            Conf.SerialDebugAppendLine("send : {0}", ALRENEX_ACK.ACK);
                        }
                    }
                    else
                    {
                        _serial.Write(new byte[] { (byte)ALRENEX_ACK.NACK }, 0, 1);

                        if (Conf.SerialDebug)
                        {
                            Conf.SerialDebugAppendLine("send : {0}", ALRENEX_ACK.NACK);
                        }
                    }
                }
                    
            }
            catch (TimeoutException) { }
            catch (Exception e)
            {
                if (Conf.SerialDebug)
                {
                    Conf.SerialDebugAppendLine("{0}", e);
                }
            }

            _is_read = true;

            return true;
        }

        public bool IsValid()
        {
            // In ack mode, a non-empty buffer is judged only by whether its first byte is ACK. An
            // empty buffer falls through to the checksum comparison.
            if (_recv_ack && _read_data.Count() > 0)
            {
                return _read_data[0] == (byte)ALRENEX_ACK.ACK;
            }

            // Recomputes the sum over the received function and data and compares it with the
            // received checksum byte.
            return _checksum == Checksum();
        }

        public override string ToString()
        {
            string text = string.Empty;

            text = string.Format("{0} [", _function);

            // Uses the announced size rather than the buffer count.
            for (int i = 0; i < _function_size; ++i)
            {
                text += string.Format(" {0}", _read_data[i].ToString("X2"));
            }

            text += string.Format(" ] {0} == {1}{2}",
                _checksum.ToString("X2"),
                Checksum().ToString("X2"),
                Environment.NewLine);

            return text;
        }

        private byte Checksum()
        {
            return Checksum(_function, _read_data.ToArray());
        }

        private byte Checksum(ALRENEX_FUNCTION function, byte[] data)
        {
            // Byte addition wraps modulo 256. The count is added only for non-empty data, so null
            // and empty give the same sum. Example: 0x10 with {0xFF, 0x02} gives 0x10 + 0x02 =
            // 0x12, + 0xFF = 0x111, which wraps to 0x11, then + 0x02 = 0x13.
            byte check_sum = (byte)function;

            if (data != null && data.Length != 0)
            {
                check_sum += (byte)(data.Length);

                foreach (byte value in data)
                {
                    check_sum += value;
                }
            }

            return check_sum;
        }
    }
}
