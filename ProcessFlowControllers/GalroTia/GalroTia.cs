/*
 * Drives an audio device's registers over I2C in response to property changes, reading settings
 * through the registered IPropertyAccess and writing fixed bytes to fixed register addresses.
 * OnPropertyChanged is the entry point: a ComponentName change runs the whole bring-up by calling
 * itself for DRCBand and ShutDown: the DRC word, then the headphone or speaker init chosen by
 * PWM_OUT_AUDIO, then the ternary extras, then the shutdown state. Any other property updates only
 * its own registers. Every method shares the pAccess and i2c fields, so RegisterPropertyAccess
 * must run first, and i2c is created on first need. Helpers that write through writeI2C rely on a
 * caller having created it. writeI2C drops failed statuses, so a sequence keeps going after a
 * failed transfer; the DRCEnabled handler alone throws on failure.
 */
using CalteZa.Jaltetro;
using CalteZa.Common;
using CalteZa.Common.Enums;
using System;
using System.Threading;

namespace CalteZa.Jaltetro
{
    public class GalroTia : IProcessFlowController
    {
        /// <summary>
        /// Set by RegisterPropertyAccess and read by every handler without a null check, so that
        /// registration must happen before OnPropertyChanged or any public write method.
        /// </summary>
        private IPropertyAccess pAccess = null;
        /// <summary>
        /// Created on first need by OnPropertyChanged, the init sequences and
        /// writeTo0x46ForTas5715. writeI2C, writeHP_Init_Shutdown_Out and the public write helpers
        /// use it as it is, while readWrite0x50 opens its own instance instead.
        /// </summary>
        private I2C i2c = null;

        /// <summary>
        /// The resource manager argument is ignored; nothing here keeps it.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// A later call replaces the stored reference for all following reads.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// component names the owner of the per-component properties, while device-level words such
        /// as CurrentDevice, DRCBand and pwmMode are read from the "Model" component. Recursive
        /// calls pass runMode on unchanged.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside run mode a change writes nothing to the device.
            if (!runMode)
            {
                return;
            }
            // A ComponentName change replays the whole setup from the stored properties, so the
            // handlers in the else branch run for values that did not change in this call.
            if (property == "ComponentName")
            {

                // DRCBand must be non-null because Equals is called on it directly. device must be
                // non-null whenever DRCBand is one of the three words below. A null in either
                // place throws NullReferenceException before the matching write.
                string device = pAccess.GetPropertyValue("Model", "CurrentDevice");
                string DRCBand = pAccess.GetPropertyValue("Model", "DRCBand");
     
                

                // The model-level band word picks the low byte of the 0x46 word: NoDRC 00,
                // OneBandDRC 01, TwoBandDRC 03. The second byte is 00 for the device named in the
                // check and 02 otherwise, so OneBandDRC on another device sends 00 02 00 01. Any
                // other band word writes nothing here.
                if (DRCBand.Equals("NoDRC"))
                {
					// The field is created before the first write of each band block; an unknown
					// band word skips both the creation and the writes.
					if (i2c == null){
                        i2c = new I2C();
                    }

                    // Register 0x1B is cleared with one byte first. The same four-byte buffer is
                    // then refilled for the 0x46 write.
                    byte[] data0x48 = new byte[4];
                    int length0x48 = 1;
                    byte address0x48 = 0x1B;
                    data0x48[0] = 0x00;
                    length0x48 = 0x1;
                    writeI2C(data0x48, length0x48, address0x48);
                    if (device.Equals("TAS5713"))
                    {
                        length0x48 = 0x4;
                        address0x48 = 0x46;
                        data0x48[0] = 0x00;
                        data0x48[1] = 0x00;
                        data0x48[2] = 0x00;
                        data0x48[3] = 0x00;
                    }
                    else
                    {
                        length0x48 = 0x4;
                        address0x48 = 0x46;
                        data0x48[0] = 0x00;
                        data0x48[1] = 0x02;
                        data0x48[2] = 0x00;
                        data0x48[3] = 0x00;
                    }
                    writeI2C(data0x48, length0x48, address0x48);

                }
                else if (DRCBand.Equals("OneBandDRC"))
                {
                    if (i2c == null){
                        i2c = new I2C();
                    }
                    byte[] data0x48 = new byte[4];
                    int length0x48 = 1;
                    byte address0x48 = 0x1B;
                    data0x48[0] = 0x00;
                    length0x48 = 0x1;
                    writeI2C(data0x48, length0x48, address0x48);
                    if (device.Equals("TAS5713"))
                    {
                        length0x48 = 0x4;
                        address0x48 = 0x46;
                        data0x48[0] = 0x00;
                        data0x48[1] = 0x00;
                        data0x48[2] = 0x00;
                        data0x48[3] = 0x01;

                    }
                    else
                    {
                        length0x48 = 0x4;
                        address0x48 = 0x46;
                        data0x48[0] = 0x00;
                        data0x48[1] = 0x02;
                        data0x48[2] = 0x00;
                        data0x48[3] = 0x01;

                    }
                    writeI2C(data0x48, length0x48, address0x48);
                }
                else if (DRCBand.Equals("TwoBandDRC"))
                {
                   
                    if (i2c == null){
                        i2c = new I2C();
                    }

                    byte[] data0x48 = new byte[4];
                    int length0x48 = 1;
                    byte address0x48 = 0x1B;
                    data0x48[0] = 0x00;
                    length0x48 = 0x1;
                    writeI2C(data0x48, length0x48, address0x48);

                    if (device.Equals("TAS5713"))
                    {
                        length0x48 = 0x4;
                        address0x48 = 0x46;
                        data0x48[0] = 0x00;
                        data0x48[1] = 0x00;
                        data0x48[2] = 0x00;
                        data0x48[3] = 0x03;

                    }
                    else
                    {
                        length0x48 = 0x4;
                        address0x48 = 0x46;
                        data0x48[0] = 0x00;
                        data0x48[1] = 0x02;
                        data0x48[2] = 0x00;
                        data0x48[3] = 0x03;

                    }
                    writeI2C(data0x48, length0x48, address0x48);

                }
			   	// PWM_OUT_AUDIO picks the init sequence: "0" the headphone one, "1" the speaker
			   	// one. Any other value, null or empty included, skips both and also skips the
			   	// DRCBand replay, so the 0x46 word written above stays.
			   	string pwmValue = pAccess.GetPropertyValue(component, "PWM_OUT_AUDIO");
                
				
				if (!string.IsNullOrEmpty(pwmValue) && pwmValue.Equals("0")){
					 writeHeadphoneInitializeRegisters(component);
					 string drcValue = pAccess.GetPropertyValue(component, "DRCBand");
					 // Replays DRCBand through the else branch, which writes 0x70, 0x71, 0x74,
					 // 0x75 and then 0x46 again. That later word replaces the model-level one
					 // above and the 00 02 00 20 the headphone init writes. The drcValue argument
					 // has no effect there, because that handler rereads the property.
					 OnPropertyChanged(component,"DRCBand",drcValue,runMode);
				}
				else if (!string.IsNullOrEmpty(pwmValue) && pwmValue.Equals("1")){
					 writeInitializeRegisters(component);
					 string drcValue = pAccess.GetPropertyValue(component, "DRCBand");
					 OnPropertyChanged(component,"DRCBand",drcValue,runMode);
				}
                
                // Runs after initialization, so in Ternary mode its ICD values and 0x20 word are
                // the last ones written before shutdown is applied.
                writeForTernaryMode();
                string shutdownvalue= pAccess.GetPropertyValue(component,"ShutDown");
                // ShutDown is applied last, after all other registers are set. Its handler acts on
                // the passed value, so shutdownvalue decides the byte written to 0x05.
                OnPropertyChanged(component,"ShutDown",shutdownvalue,runMode);

            }
            else
            {
                // Every property handler below writes through the field, so it is created here
                // before any of them runs.
                if (i2c == null){
                    i2c = new I2C();
                }


                
                // The if blocks below are independent, but property can equal only one name, so at
                // most one handler runs per call.
                if (property.Equals("PWM_OUT_AUDIO"))
                {
                    // The value is reread from pAccess rather than taken from the value argument;
                    // the HP_Init_Shutdown_AUDIO block does the same.
                    string pwmValue = pAccess.GetPropertyValue(component, "PWM_OUT_AUDIO");
                    writePWM_Out(component, pwmValue);

                }
                if (property.Equals("HP_Init_Shutdown_AUDIO"))
                {
                    string pwmValue = pAccess.GetPropertyValue(component, "HP_Init_Shutdown_AUDIO");
                    writeHP_Init_Shutdown_Out(component, pwmValue);
                }

                if (property.Equals("DRCEnabled"))
                {
                    
					// Read before the bytes are chosen, because a TwoBandDRC model band overrides
					// the component's band number.
					bool drcReg = isTwoBandDRC();
					
					 
					// A fresh zeroed buffer, so if no case below matches, 00 00 00 00 is written.
					byte[] data0x46 = new byte[4];
					string drcEnablevalue= pAccess.GetPropertyValue(component,"DRCEnabled");
                    // Worked choices: DRCEnabled "0" gives 00 02 00 20. Otherwise a TwoBandDRC
                    // model band gives 00 02 00 23, component band "1" gives 00 00 00 03, and band
                    // "0" gives 00 02 00 20. Band numbers are trimmed, so " 1 " counts as "1".
                    if (!string.IsNullOrEmpty(drcEnablevalue) && drcEnablevalue.Equals("0"))
                    {
					    data0x46[0] = 0x00;
                        data0x46[1] = 0x02;
                        data0x46[2] = 0x00;
                        data0x46[3] = 0x20; 
                    }
                    else
                    {
						string band_number = getBandDRC_number(component);
					
						if (drcReg)
						{
							data0x46[0] = 0x00;
							data0x46[1] = 0x02;
							data0x46[2] = 0x00;
							data0x46[3] = 0x23;
						}
						else if (!string.IsNullOrEmpty(band_number) && band_number.Trim().Equals("1"))
						{
							data0x46[0] = 0x00;
							data0x46[1] = 0x00;
							data0x46[2] = 0x00;
							data0x46[3] = 0x03;
						}
						else if (!string.IsNullOrEmpty(band_number) && band_number.Trim().Equals("0"))
						{
							data0x46[0] = 0x00;
							data0x46[1] = 0x02;
							data0x46[2] = 0x00;
							data0x46[3] = 0x20;
						}
					}
					
					// Unlike writeI2C, this write throws ArgumentException on a failed status. The
					// message, such as "(component): status", is built from the component name and
					// the returned I2C.Status.
					I2C.Status errStatus = i2c.Write(0x46, 0x04, (data0x46)); if (errStatus != I2C.Status.SUCCESS) throw new ArgumentException(string.Format("({0}): {1}",component, errStatus));
                }
                if (property.Equals("DRCBand"))
                {
                    // The buffer holds eight bytes, but every write below sends only the first
                    // four.
                    byte[] data0x70 = new byte[8];
					int length0x70 = 0;
                   

                    
                    // Here the component's band is a number, "1" or "2"; any other value, null
                    // included, takes the last branch. CurrentDevice may be null, since it is
                    // checked before Equals.
                    string bandValue = pAccess.GetPropertyValue(component, "DRCBand");
                    string device = pAccess.GetPropertyValue("Model", "CurrentDevice");
                    // Band "1": 0x70 and 0x74 get 00 80 00 00, and 0x71 and 0x75 get zeros. Then
                    // 0x46 gets 00 00 00 01 on the named device and 00 00 00 03 on others.
                    if (!string.IsNullOrEmpty(bandValue) && bandValue.Equals("1"))
                    {
                        length0x70 = 0x04;
						byte address0x70 = 0x70;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						 length0x70 = 0x04;
						 address0x70 = 0x71;
						data0x70[0] = 0x00;
						data0x70[1] = 0x00;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						 length0x70 = 0x04;
						 address0x70 = 0x74;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						length0x70 = 0x04;
						address0x70 = 0x75;
						data0x70[0] = 0x00;
						data0x70[1] = 0x00;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);
                        if (!string.IsNullOrEmpty(device) && device.Equals("TAS5713"))
                        {

                            length0x70 = 0x04;
                            address0x70 = 0x46;
                            data0x70[0] = 0x00;
                            data0x70[1] = 0x00;
                            data0x70[2] = 0x00;
                            data0x70[3] = 0x01;
                        }
                        else
                        {
                            length0x70 = 0x04;
                            address0x70 = 0x46;
                            data0x70[0] = 0x00;
                            data0x70[1] = 0x00;
                            data0x70[2] = 0x00;
                            data0x70[3] = 0x03;
                        }
                        writeI2C(data0x70, length0x70, address0x70);


                    }
                    else if (!string.IsNullOrEmpty(bandValue) && bandValue.Equals("2"))
                    {
						 // Band "2" writes 00 80 00 00 to all four of 0x70, 0x71, 0x74 and 0x75.
						 // The 0x46 word is 00 00 00 03 on the named device and 00 02 06 23 on
						 // others.
						 length0x70 = 0x04;
						byte address0x70 = 0x70;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						 length0x70 = 0x04;
						 address0x70 = 0x71;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						 length0x70 = 0x04;
						 address0x70 = 0x74;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						length0x70 = 0x04;
						address0x70 = 0x75;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);
                        if (!string.IsNullOrEmpty(device) && device.Equals("TAS5713"))
                        {

                            length0x70 = 0x04;
                           address0x70 = 0x46;
                            data0x70[0] = 0x00;
                            data0x70[1] = 0x00;
                            data0x70[2] = 0x00;
                            data0x70[3] = 0x03;

                        }
                        else
                        {
                            length0x70 = 0x04;
                            address0x70 = 0x46;
                            data0x70[0] = 0x00;
                            data0x70[1] = 0x02;
                            data0x70[2] = 0x06;
                            data0x70[3] = 0x23;


                        }
                        writeI2C(data0x70, length0x70, address0x70);


                    }
                    else
                    {
						 // Any other band writes the same 0x70 to 0x75 words as band "1". Then
						 // 0x46 gets all zeros on the named device, or 00 02 00 20 on others.
						 length0x70 = 0x04;
						byte address0x70 = 0x70;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						 length0x70 = 0x04;
						 address0x70 = 0x71;
						data0x70[0] = 0x00;
						data0x70[1] = 0x00;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						 length0x70 = 0x04;
						 address0x70 = 0x74;
						data0x70[0] = 0x00;
						data0x70[1] = 0x80;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);

						length0x70 = 0x04;
						address0x70 = 0x75;
						data0x70[0] = 0x00;
						data0x70[1] = 0x00;
						data0x70[2] = 0x00;
						data0x70[3] = 0x00;
						writeI2C(data0x70, length0x70, address0x70);
                        if (!string.IsNullOrEmpty(device) && device.Equals("TAS5713"))
                        {

                            length0x70 = 0x04;
                           address0x70 = 0x46;
                            data0x70[0] = 0x00;
                            data0x70[1] = 0x00;
                            data0x70[2] = 0x00;
                            data0x70[3] = 0x00;

                        }
                        else
                        {
                            length0x70 = 0x04;
                            address0x70 = 0x46;
                            data0x70[0] = 0x00;
                            data0x70[1] = 0x02;
                            data0x70[2] = 0x00;
                            data0x70[3] = 0x20;


                        }
                        writeI2C(data0x70, length0x70, address0x70);

                    }
                }
				
				
				
                // ShutDown acts on the value argument rather than on a reread property, which is
                // how the ComponentName replay supplies the stored value.
                if (property == "ShutDown")
                {
                    
                    byte[] data0x05 = new byte[1];


                    // Only "0" leaves shutdown; any other string, null included, writes 0x40 to
                    // 0x05.
                    if (value == "0")
                    {
						// With PWM_OUT_AUDIO "0" the headphone exit sequence runs. Every other PWM
						// value writes a single byte chosen by pwmMode: 0x08 for an exact
						// "Ternary", 0x00 otherwise.
						string pwmValue = pAccess.GetPropertyValue(component, "PWM_OUT_AUDIO");
						 if (!string.IsNullOrEmpty(pwmValue) && pwmValue.Equals("0")){
							
							WriteComingOutOfShutDownHPValues(component);
						 }else{
							string device = pAccess.GetPropertyValue("Model", "pwmMode");
							if (!string.IsNullOrEmpty(device) && device.Equals("Ternary"))
							{
								data0x05[0] = 0x08;

							}
							else
							{
								data0x05[0] = 0x00;

							}

							writeI2C(data0x05, 1, 0x05);
								
						}
						
					}
                    else
                    {
                        data0x05[0] = 0x40;
						writeI2C(data0x05, 1, 0x05);
                    }

                }

            }
            
        }
		
		 
		/// <summary>
		/// Walks register 0x05 through a fixed series of single-byte writes, each built from the
		/// previous byte with a mask. With HP_Init_Shutdown_AUDIO "1" the bytes are 0x40, then
		/// after 50 ms 0x00, 0x01, 0x03, 0x13 and 0x13. With "0" or any other value they are 0x40,
		/// 0x00, 0x00, 0x00, 0x10 and 0x10.
		/// </summary>
		private void WriteComingOutOfShutDownHPValues(string component)
        {
			// Four bytes are allocated but the length stays 1, so only byte 0 is sent.
			byte[] data0x05 = new byte[4];
            int length0x05 = 1;
            byte address0x05 = 0x05;
			
            data0x05[0] = 0x00;
            byte Cmask = 0x40;
            byte Creg = data0x05[0];
            // Starting from 0x00, OR with 0x40 gives exactly 0x40, since 0x05 is not read first.
            data0x05[0] = (byte)(Creg | Cmask);
            writeI2C(data0x05, length0x05, address0x05);
            // Thread.Sleep blocks the calling thread for the wait, so OnPropertyChanged does not
            // return until it ends.
            System.Threading.Thread.Sleep(50); // sleep for 50ms.
            // Masking with 0x00 clears the 0x40 shutdown bit before the init bits are set.
            Cmask = 0x00;
            Creg = data0x05[0];
            data0x05[0] = (byte)(Creg & Cmask);
            writeI2C(data0x05, length0x05, address0x05);
			string hpinitValue = pAccess.GetPropertyValue(component, "HP_Init_Shutdown_AUDIO");
				
				// For a value other than "0" or "1", Cmask keeps the 0x00 set above, so the OR
				// leaves the byte unchanged.
				if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("0")) {
					Cmask = 0x00;
				} else if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("1")) {
					Cmask = 0x01;
				}
				 Creg = data0x05[0];
				data0x05[0] = (byte)(Creg | Cmask);	//Init Off
                 writeI2C(data0x05, length0x05, address0x05);
				 
				if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("0")) {
					Cmask = 0x00;
				} else if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("1")) {
					Cmask = 0x02;
				}
				
				Creg = data0x05[0];
				data0x05[0] = (byte)(Creg | Cmask);	
				// Creg keeps the byte with both init bits, so the 0x10 write below ORs onto it.
				Creg = data0x05[0];
                 writeI2C(data0x05, length0x05, address0x05);
				
                 Cmask = 0x10;
                 data0x05[0] = (byte)(Creg | Cmask);	//Software Shutdown
                 address0x05 = 0x05;
                 length0x05 = 0x1;
                 writeI2C(data0x05, length0x05, address0x05);

                 // 0x3F keeps bits 0 to 5; starting from 0x13 it gives 0x13 again.
                 Cmask = 0x3f;
                 Creg = data0x05[0];
                 data0x05[0] = (byte)(Creg & Cmask);	//Software Shutdown
                 length0x05 = 0x1;
                 address0x05 = 0x05;
                 writeI2C(data0x05, length0x05, address0x05);
				
        }
		
		
		/// <summary>
		/// Headphone bring-up runs in this order: the fixed register setup, mute, a pulse of 0x05
		/// with the init bits, DRC off in 0x46, a fixed 0x50 word, the 0x05 finish, then the
		/// channel word in 0x25.
		/// </summary>
		private void writeHeadphoneInitializeRegisters(string comp)
        {
            if (i2c == null){
                i2c = new I2C();
            }
            // One buffer is reused for every write. A single-byte write sends only byte 0, so
            // bytes 1 to 3 left over from four-byte writes do not go out.
            byte[] data0x70 = new byte[4];
            int length0x70 = 0x01;
            byte address0x70 = 0x46;

       
            address0x70 = 0x1B;
            data0x70[0] = 0x00;
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x03;
            data0x70[0] = 0x80;
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x11;
            // ICD1 to ICD4 come from Model properties. The fallback bytes are 0x77, 0x7F, 0x77 and
            // 0x14 when a property is unset or cannot be parsed.
            data0x70[0] = getRegisterValueFromProperty("ICD1", 0x77);
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x12;
            data0x70[0] = getRegisterValueFromProperty("ICD2", 0x7f);
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x13;
            data0x70[0] = getRegisterValueFromProperty("ICD3", 0x77);
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x14;
            data0x70[0] = getRegisterValueFromProperty("ICD4", 0x14);
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);
			
			
			
          


            address0x70 = 0x1C;
            data0x70[0] = 0x07;
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x0A;
            data0x70[0] = 0x30;
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x0E;
            data0x70[0] = 0xF1;
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);

            // The mute goes out before the 100 ms wait and before any 0x05 write. The choice of
            // one-byte or two-byte form follows isMuteTwoBytesWrite.
            if (!isMuteTwoBytesWrite())
            {

                byte[] data = new byte[1];

                data[0] = 0xFF;
                address0x70 = 0x07;
                length0x70 = 0x01;
                writeI2C(data, length0x70, address0x70);
            }
            else
            {
				// i2c.Write is called directly, so its status stays in errStatus0 instead of
				// passing through writeI2C.
				I2C.Status errStatus0 = i2c.Write(0x07,2,new byte[]{0x03,0xFF});


            }

            System.Threading.Thread.Sleep(100);

            address0x70 = 0x05;
            data0x70[0] = 0x40;
            length0x70 = 0x01;
            writeI2C(data0x70, length0x70, address0x70);
            System.Threading.Thread.Sleep(50); // sleep for 50ms.
            // Masking with 0x00 clears the 0x40 shutdown bit before the init bits are set.
            byte Cmask = 0x00;
            byte Creg = data0x70[0];
            data0x70[0] = (byte)(Creg & Cmask);
            writeI2C(data0x70, length0x70, address0x70);
			
			
			// The init bits follow HP_Init_Shutdown_AUDIO as in WriteComingOutOfShutDownHPValues:
			// "1" sets 0x01 then 0x02, and anything else adds nothing.
			string hpinitValue = pAccess.GetPropertyValue(comp, "HP_Init_Shutdown_AUDIO");
				
				if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("0")) {
					Cmask = 0x00;
				} else if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("1")) {
					Cmask = 0x01;
				}
				 Creg = data0x70[0];
				data0x70[0] = (byte)(Creg | Cmask);	//Init Off
                 writeI2C(data0x70, length0x70, address0x70);
				 
				if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("0")) {
					Cmask = 0x00;
				} else if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("1")) {
					Cmask = 0x02;
				}
				
				Creg = data0x70[0];
				data0x70[0] = (byte)(Creg | Cmask);	
				// Creg is saved here because data0x70[0] is overwritten by the 0x46 and 0x50 words
				// below, and the 0x10 write must build on this byte. With "1" that later write is
				// 0x13; with other values it is 0x10.
				Creg = data0x70[0];
                 writeI2C(data0x70, length0x70, address0x70);
				
				
                //INIT BACK

                data0x70[0] = 0x00;
                data0x70[1] = 0x02;
                data0x70[2] = 0x00;
                data0x70[3] = 0x20;  //DRC Disabled.

                address0x70 = 0x46;
                length0x70 = 0x04;

                writeI2C(data0x70, length0x70, address0x70);

                // A fixed 0x50 word. writeInitializeRegisters and writeHeadphoneSettings instead
                // read 0x50 back and keep its bits.
                data0x70[0] = 0x80;
                data0x70[1] = 0x00;
                data0x70[2] = 0x00;
                data0x70[3] = 0x10;
                length0x70 = 0x04;
                address0x70 = 0x50;

                writeI2C(data0x70, length0x70, address0x70);

                Cmask = 0x10;
                // Built from the saved Creg, not from the 0x80 now in byte 0.
                data0x70[0] = (byte)(Creg | Cmask);	//Software Shutdown
                address0x70 = 0x05;
                length0x70 = 0x1;
                writeI2C(data0x70, length0x70, address0x70);

                Cmask = 0x3f;
                Creg = data0x70[0];
                data0x70[0] = (byte)(Creg & Cmask);	//Software Shutdown
                length0x70 = 0x1;
                address0x70 = 0x05;
                writeI2C(data0x70, length0x70, address0x70);
				
				
				// Mode "Woofer" selects 01 10 32 45 for 0x25; every other value, null included,
				// selects 01 02 13 45. writeInitializeRegisters ends with the same choice.
				string device = pAccess.GetPropertyValue("Model", "Mode");
				if (!string.IsNullOrEmpty(device) && device.Equals("Woofer"))
                {

                    data0x70[0] = 0x01;
                    data0x70[1] = 0x10;
                    data0x70[2] = 0x32;
                    data0x70[3] = 0x45;
                }
                else
                {
                    data0x70[0] = 0x01;
                    data0x70[1] = 0x02;
                    data0x70[2] = 0x13;
                    data0x70[3] = 0x45;

                }
                length0x70 = 0x04;
                address0x70 = 0x25;
				
				
                writeI2C(data0x70, length0x70, address0x70);

        }
		
        /// <summary>
        /// True only when the Model DRCBand word is exactly TwoBandDRC; a null or empty value gives
        /// false.
        /// </summary>
        private bool isTwoBandDRC(){
		
			string device = pAccess.GetPropertyValue("Model", "DRCBand");
			
			 bool DRCB2 = !string.IsNullOrEmpty(device) && device.Equals("TwoBandDRC"); 

			 return DRCB2;
			
		}
		 /// <summary>
		 /// Returns the component's raw DRCBand string, possibly null. Callers check it for empty,
		 /// then trim and compare it.
		 /// </summary>
		 private string getBandDRC_number(string component){
			string deviceBandValue = pAccess.GetPropertyValue(component, "DRCBand");
			return deviceBandValue;
		 
		 }
        /// <summary>
        /// Speaker bring-up on ComponentName runs in this order: the shared fixed setup, the
        /// sampling rate in 0x00 unless the band is TwoBandDRC, a 100 ms wait, 0x50 read back with
        /// ganging, then 0x25. It writes no mute, 0x05 or 0x46 values.
        /// </summary>
        private void writeInitializeRegisters(string component)
        {

            if (i2c == null){
                i2c = new I2C();
            }
            byte[] data0x70 = new byte[4];
            int length0x70 = 0x01;
            byte address0x70 = 0x46;

                   

            address0x70 = 0x1B;
            data0x70[0] = 0x00;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x03;
            data0x70[0] = 0x80;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x11;
            data0x70[0] = getRegisterValueFromProperty("ICD1", 0x77);
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x12;
            data0x70[0] = getRegisterValueFromProperty("ICD2", 0x7f);
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x13;
            data0x70[0] = getRegisterValueFromProperty("ICD3", 0x77);
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x14;
            data0x70[0] = getRegisterValueFromProperty("ICD4", 0x14);
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

          


            address0x70 = 0x1C;
            data0x70[0] = 0x07;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x0A;
            data0x70[0] = 0x30;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            address0x70 = 0x0E;
            data0x70[0] = 0xF1;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);
			
			 // With a TwoBandDRC model band, register 0x00 is not written at all, so its current
			 // value stays.
			 if (!isTwoBandDRC()) //Set the sampling frequency.
            {
                address0x70 = 0x00;
                data0x70[0] = 0x6C;

                // getSamplingRateValue reads 0x00 through the field, which was created at the top
                // of this method.
                data0x70[0] = getSamplingRateValue(); //Based on the selection the registers are written directly.
                length0x70 = 0x01;
                writeI2C(data0x70, length0x70, address0x70);
            }

            // 100ms delay.
            System.Threading.Thread.Sleep(100);

            // data0x70 now refers to the array returned by readWrite0x50, so the 0x25 bytes below
            // are written into that array.
            data0x70 = readWrite0x50();
            length0x70 = 0x4;
            address0x70 = 0x50;

            writeI2C(data0x70, length0x70, address0x70);
            string device = pAccess.GetPropertyValue("Model", "Mode");
            if (!string.IsNullOrEmpty(device) && device.Equals("Woofer"))
            {

                data0x70[0] = 0x01;
                data0x70[1] = 0x10;
                data0x70[2] = 0x32;
                data0x70[3] = 0x45;
            }
            else
            {
                data0x70[0] = 0x01;
                data0x70[1] = 0x02;
                data0x70[2] = 0x13;
                data0x70[3] = 0x45;

            }
            length0x70 = 0x04;
            address0x70 = 0x25;

            writeI2C(data0x70, length0x70, address0x70);

            

        }

        /// <summary>
        /// Reads the four bytes of 0x50 and returns a copy with bit 0x10 of byte 3 set when
        /// LRBiquadGanging is "On". For example, a read of 00 00 00 02 with ganging On gives 00 00
        /// 00 12. With any other value the copy is unchanged, so an already set bit stays set.
        /// </summary>
        private byte[]  readWrite0x50()
        {
            bool isLRBiquadGangingOn = false;
            // A local I2C instance hides the field, so this read does not depend on the field
            // having been created.
            I2C i2c = new I2C();
            byte[] data0x50 = new byte[4];
            I2C.Status errStatus = i2c.Read(0x50, 4, ref data0x50);

            // A failed read is not acted on; the bytes in data0x50 are copied as they are.
            if (errStatus != I2C.Status.SUCCESS)
            {

            }

            byte[] data = new byte[4];

            data[0] = data0x50[0];
            data[1] = data0x50[1];
            data[2] = data0x50[2];
            data[3] = data0x50[3];
            isLRBiquadGangingOn = pAccess.GetPropertyValue("Model", "LRBiquadGanging") == "On";

            if (isLRBiquadGangingOn == true)
            {
                data[3] = (byte)(data0x50[3] | 0x10);
            }
            else
            {
                data[3] = data0x50[3];
            }

            return data;


        }

        /// <summary>
        /// Builds register 0x00 from its current value: the low five bits are kept and the top
        /// three are set according to SamplingRate. For example, a read of 0x6C keeps 0x0C, and
        /// FortyEightKHz ORs in 0xE0 to give 0xEC.
        /// </summary>
        private byte getSamplingRateValue()
        {
            string sampleRate = pAccess.GetPropertyValue("Model", "SamplingRate");
            // SamplingRate must be the exact name of an enum member. A null value throws
            // NullReferenceException at ToString, and an unknown name throws ArgumentException
            // from Enum.Parse.
            SamplingRate sampleEnum = (SamplingRate)Enum.Parse(typeof(SamplingRate), sampleRate.ToString());
            byte[] dataLeft0x00 = new byte[1];
            // Reads through the field, so a caller must have created it; the read status is not
            // acted on.
            I2C.Status errStatus = i2c.Read(0x00, 0x01, ref dataLeft0x00);

            if (errStatus != I2C.Status.SUCCESS)
            {

            }

            dataLeft0x00[0] = (byte)(dataLeft0x00[0] & 0x1f);
            byte[] data0x00 = new byte[1];
            // A SamplingRate member without a case leaves data0x00[0] at 0, which drops the kept
            // low bits too. SixteenKHz returns the low five bits with the top three clear.
            switch (sampleEnum)
            {
                case SamplingRate.SixtySixPointOneKHz:
                    data0x00[0] = (byte)(dataLeft0x00[0] | 0xC0);
                    break;
                case SamplingRate.FortyEightKHz:
                case SamplingRate.FourtyfourPointOnekHz:
                    data0x00[0] = (byte)(dataLeft0x00[0] | 0xE0);
                    break;
                case SamplingRate.ThirtytwoKHz:
                    data0x00[0] = (byte)(dataLeft0x00[0] | 0x80);
                    break;
                case SamplingRate.TwentyfourKHz:
                case SamplingRate.TwentytwoPointFourKHz:
                    data0x00[0] = (byte)(dataLeft0x00[0] | 0xA0);
                    break;
                case SamplingRate.SixteenKHz:
                    data0x00[0] = (byte)(dataLeft0x00[0]);
                    break;
                case SamplingRate.TwelvekHz:
                case SamplingRate.ElevenPointOnekHz:
                    data0x00[0] = (byte)(dataLeft0x00[0] | 0x60);
                    break;
            }


            return data0x00[0];

        }

        /// <summary>
        /// Returns the Model property as a byte, or the given value when the property is unset or
        /// fails to parse. "0x7F" parses as hex to 127 and "119" as decimal to 0x77. "300", "0X7F"
        /// and "abc" throw inside the try and fall back to value.
        /// </summary>
        private byte getRegisterValueFromProperty(string porpName, byte value){
                
                string regValue = pAccess.GetPropertyValue("Model",porpName);
                if (!string.IsNullOrEmpty(regValue)){
                    try{
                        if (regValue.StartsWith("0x")){
                            value = Convert.ToByte(regValue,16);
                        }
                        else{
                            value = Convert.ToByte(regValue);
                        }
                    }catch(Exception){
                    }
                }
                return value;
        }
        /// <summary>
        /// The status of every write made here is dropped, so a failed write neither throws nor
        /// stops the calling sequence. The i2c field must already be set.
        /// </summary>
        private void writeI2C(byte[] data, int length, byte address)
        {
            I2C.Status errStatus = i2c.Write(address, length, (data));
            if (errStatus != I2C.Status.SUCCESS)
            {

            }

        }
        /// <summary>
        /// Writes only while ShutDown is "0" after trimming: PWM "0" runs the headphone settings
        /// and "1" the speaker settings. During shutdown, or with any other PWM value, nothing is
        /// written.
        /// </summary>
        private void writePWM_Out(string component, string pwmvalue)
        {
			string shutDownValue = pAccess.GetPropertyValue(component, "ShutDown");
			bool isPWM0 = false;
			isPWM0 = !string.IsNullOrEmpty(shutDownValue) && shutDownValue.Trim().Equals("0");
            // pwmvalue is compared untrimmed while ShutDown is trimmed, so " 1" runs neither
            // setting.
            if (!string.IsNullOrEmpty(pwmvalue) && pwmvalue.Equals("0") && isPWM0)
            {

                writeHeadphoneSettings(component);
            }
            else if (!string.IsNullOrEmpty(pwmvalue) && pwmvalue.Equals("1")&& isPWM0)
            {
                writeSpeakerSettings(component);
            }
        }
		 /// <summary>
		 /// Sets the init bit 0x01 of register 0x05 for "1" and clears it for "0", as the init
		 /// sequences do. The other bits are read back from the register and kept; any other value
		 /// writes them back unchanged.
		 /// </summary>
		 private void writeHP_Init_Shutdown_Out(string component, string hp_init_value)
        {
			int length0x05 = 1;
            byte address0x05 = 0x05;
			
			
			byte[] data0x05 = new byte[4];
			// Only byte 0 is read and written back, and the read status is not checked.
			i2c.Read(address0x05, length0x05, ref data0x05);
			if (!string.IsNullOrEmpty(hp_init_value) && hp_init_value.Equals("0")){
				data0x05[0] = (byte)(data0x05[0] & ~0x01);
			}
			else if (!string.IsNullOrEmpty(hp_init_value) && hp_init_value.Equals("1")){
				 data0x05[0] = (byte)(data0x05[0] | 0x01);
			}
			
			 writeI2C(data0x05, length0x05, address0x05);
            
		}
		
        /// <summary>
        /// Switches a running device to headphone output in this order: mute, a pulse of 0x05 with
        /// the init bits, the DRC word to 0x46, the read-back word to 0x50, the 0x05 finish, 0x30
        /// to 0x0C, then unmute 0x07 with 00 C0.
        /// </summary>
        private void writeHeadphoneSettings(string component)
        {
			// Read before any write, so the two-band choice uses the Model band as it is at call
			// time.
			bool drcReg = isTwoBandDRC();
		    int length0x70 = 0;
            byte address0x70;
            
            byte Cmask0x70 = 0x40;
            byte Creg0x70;
            byte[] data0x70 = new byte[4];

            if (!isMuteTwoBytesWrite())
            {

                data0x70[0] = 0xFF;
                address0x70 = 0x07;
                length0x70 = 0x1;
                writeI2C(data0x70, length0x70, address0x70);
            }
            else
            {
				I2C.Status errStatus0 = i2c.Write(0x07,2,new byte[]{0x03,0xFF});

            }

            System.Threading.Thread.Sleep(100);
            // Starts from 0x00 so the OR builds exactly 0x40, since 0x05 is not read.
            data0x70[0] = 0x00;


            address0x70 = 0x05;
            length0x70 = 0x1;
            Cmask0x70 = 0x40;
            Creg0x70 = data0x70[0];
            data0x70[0] = (byte)(Creg0x70 | Cmask0x70);	//Software Shutdown
            writeI2C(data0x70, length0x70, address0x70);
            System.Threading.Thread.Sleep(50); // sleep for 50ms.
            // Masking with 0x00 clears the 0x40 shutdown bit before the init bits are set.
            Cmask0x70 = 0x00;
            Creg0x70 = data0x70[0];
            data0x70[0] = (byte)(Creg0x70 & Cmask0x70);	//SpeakerInit: On
            writeI2C(data0x70, length0x70, address0x70);
			string hpinitValue = pAccess.GetPropertyValue(component, "HP_Init_Shutdown_AUDIO");
				
				if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("0")) {
					Cmask0x70 = 0x00;
				} else if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("1")) {
					Cmask0x70 = 0x01;
				}
				 Creg0x70 = data0x70[0];
				data0x70[0] = (byte)(Creg0x70 | Cmask0x70);	//Init Off
                writeI2C(data0x70, length0x70, address0x70);
				 
				if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("0")) {
					Cmask0x70 = 0x00;
				} else if (!string.IsNullOrEmpty(hpinitValue) && hpinitValue.Equals("1")) {
					Cmask0x70 = 0x02;
				}
				
				Creg0x70 = data0x70[0];
				data0x70[0] = (byte)(Creg0x70 | Cmask0x70);	
				// Saved for the 0x10 write, because the buffer is cleared and then replaced by
				// readWrite0x50's array before that write.
				Creg0x70 = data0x70[0];
                writeI2C(data0x70, length0x70, address0x70);
				
	

            // A band matching none of the words below sends four zero bytes, as a DRCEnabled
            // change does, not what the buffer held from the 0x05 writes.
            Array.Clear(data0x70, 0, 4);
            string ifDRCenable = pAccess.GetPropertyValue(component, "DRCEnabled");
            // Picks the same 0x46 word as the DRCEnabled handler, from the same three property
            // reads.
            if (!string.IsNullOrEmpty(ifDRCenable) && ifDRCenable.Equals("0"))
            {

                data0x70[0] = 0x00;
                data0x70[1] = 0x02;
                data0x70[2] = 0x00;
                data0x70[3] = 0x20;  //DRC Disabled.
            }
			else
            {
				string band_number_value = getBandDRC_number(component);

				if (drcReg)
				{

					data0x70[0] = 0x00;
					data0x70[1] = 0x02;
					data0x70[2] = 0x00;
					data0x70[3] = 0x23; //DRC Enabled 2 Band.

				}
				else if (!string.IsNullOrEmpty(band_number_value) && band_number_value.Trim().Equals("1"))
				{
					data0x70[0] = 0x00;
					data0x70[1] = 0x00;
					data0x70[2] = 0x00;
					data0x70[3] = 0x03;       //DRC ENABLE 1 BAND.
				}
				else if (!string.IsNullOrEmpty(band_number_value) && band_number_value.Trim().Equals("0"))
				{
					data0x70[0] = 0x00;
					data0x70[1] = 0x02;
					data0x70[2] = 0x00;
					data0x70[3] = 0x20;       // DRC Disabled
				}
			}

            length0x70 = 0x04;
            address0x70 = 0x46;
            writeI2C(data0x70, length0x70, address0x70);

            // The ganging bit follows LRBiquadGanging here, whereas the speaker settings write a
            // fixed 00 00 00 10.
            data0x70 = readWrite0x50();
            length0x70 = 0x4;
            address0x70 = 0x50;
            writeI2C(data0x70, length0x70, address0x70);



            Cmask0x70 = 0x10;
            // Built from the saved Creg: 0x13 with init "1", 0x10 otherwise. The 0x3F mask then
            // keeps that byte.
            data0x70[0] = (byte)(Creg0x70 | Cmask0x70);	//Software Shutdown
            address0x70 = 0x05;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            Cmask0x70 = 0x3f;
            Creg0x70 = data0x70[0];
            data0x70[0] = (byte)(Creg0x70 & Cmask0x70);	//Software Shutdown
            length0x70 = 0x1;
            address0x70 = 0x05;
            writeI2C(data0x70, length0x70, address0x70);





            // Register 0x0C gets 0x30 here, while writeSpeakerSettings sets it to 0xFF.
            data0x70[0] = 0x30;
            address0x70 = 0x0C;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);


            if (!isMuteTwoBytesWrite())
            {
                data0x70[0] = 0x30;
                address0x70 = 0x07;
                length0x70 = 0x1;
                writeI2C(data0x70, length0x70, address0x70);
            }
            else
            {
				// Because isMuteTwoBytesWrite is always true, this branch runs. It unmutes with
				// the same 0 dB as the single 0x30 byte in the other branch, in the two-byte
				// form's 0.125 dB steps: 00 C0.
				I2C.Status errStatus0 = i2c.Write(0x07,2,new byte[]{0x00,0xC0});

            }



        }


        /// <summary>
        /// Switches a running device to speaker output in this order: 0xFF to 0x0C, mute, a 100 ms
        /// wait, 0x40 to 0x05, the DRC word to 0x46, a fixed 00 00 00 10 to 0x50, 0x00 to 0x05,
        /// then unmute. The init bits of 0x05 are not set on this path.
        /// </summary>
        private void writeSpeakerSettings(string component)
        {
            int length0x70 = 0x01;
            byte address0x70;
            byte[] data0x70 = new byte[4];

            bool drcReg = isTwoBandDRC();

            // A one-byte buffer for 0x0C and 0x07, kept apart from the four-byte one used for
            // 0x05, 0x46 and 0x50.
            byte[] data = new byte[1];

            data[0] = 0xFF;
            address0x70 = 0x0C;
            length0x70 = 0x1;
            writeI2C(data, length0x70, address0x70);
            if (!isMuteTwoBytesWrite())
            {

                data[0] = 0xFF;
                address0x70 = 0x07;
                length0x70 = 0x1;
                writeI2C(data, length0x70, address0x70);
            }
            else
            {
				I2C.Status errStatus0 = i2c.Write(0x07,2,new byte[]{0x03,0xFF});

            }

            //Add a delay of 100ms here.
            System.Threading.Thread.Sleep(100);
            // 0x05 goes straight to 0x40, with no 50 ms hold or init bits, unlike the headphone
            // path.
            data0x70[0] = 0x40;
            address0x70 = 0x05;
            length0x70 = 0x1;
            writeI2C(data0x70, length0x70, address0x70);

            // A band matching none of the words below sends four zero bytes, as a DRCEnabled
            // change does, not what the buffer held from the 0x05 writes.
            Array.Clear(data0x70, 0, 4);
            string ifDRCenable = pAccess.GetPropertyValue(component, "DRCEnabled");
            if (!string.IsNullOrEmpty(ifDRCenable) && ifDRCenable.Equals("0"))
            {

                data0x70[0] = 0x00;
                data0x70[1] = 0x02;
                data0x70[2] = 0x00;
                data0x70[3] = 0x20;  //DRC Disabled.
            }
            else
            {
				string band_number_value = getBandDRC_number(component);
			
				if (drcReg)
				{

					data0x70[0] = 0x00;
					data0x70[1] = 0x02;
					data0x70[2] = 0x00;
					data0x70[3] = 0x23; //DRC Enabled 2 Band.

				}
				else if (!string.IsNullOrEmpty(band_number_value) && band_number_value.Trim().Equals("1"))
				{
					data0x70[0] = 0x00;
					data0x70[1] = 0x00;
					data0x70[2] = 0x00;
					data0x70[3] = 0x03;       //DRC ENABLE 1 BAND.
				}
				else if (!string.IsNullOrEmpty(band_number_value) && band_number_value.Trim().Equals("0"))
				{
					data0x70[0] = 0x00;
					data0x70[1] = 0x02;
					data0x70[2] = 0x00;
					data0x70[3] = 0x20;       // DRC Disabled
				}
			}

            length0x70 = 0x04;
            address0x70 = 0x46;
            writeI2C(data0x70, length0x70, address0x70);
            // A fixed 0x50 word that does not depend on LRBiquadGanging or on bits already in
            // 0x50.
            data0x70[0] = 0x00;
            data0x70[1] = 0x00;
            data0x70[2] = 0x00;
            data0x70[3] = 0x10;
            length0x70 = 0x04;
            address0x70 = 0x50;
            writeI2C(data0x70, length0x70, address0x70);


            // Returns 0x05 to 0x00 once the 0x46 and 0x50 words are written, ending the 0x40 state
            // set before them.
            data0x70[0] = 0x00;
            length0x70 = 0x1;
            address0x70 = 0x05;
            writeI2C(data0x70, length0x70, address0x70);

            if (!isMuteTwoBytesWrite())
            {
                data[0] = 0x30;
                address0x70 = 0x07;
                length0x70 = 0x1;
                writeI2C(data, length0x70, address0x70);
            }
            else
            {
				// The unmute: 0 dB, as 0x30 is in the one-byte form.
				I2C.Status errStatus0 = i2c.Write(0x07,2,new byte[]{0x00,0xC0});

            }



        }

        #region additional_functions

        /// <summary>
        /// Returns true whatever CurrentDevice holds, so every caller sends the two-byte 0x07 form.
        /// The property read does not affect the result.
        /// </summary>
        public bool isMuteTwoBytesWrite()
        {
            string deviceValue = pAccess.GetPropertyValue("Model", "CurrentDevice");
            bool isDeviceValue = false;

            isDeviceValue = true;

            return isDeviceValue;
        }

        /// <summary>
        /// pwmMode "AD" gives 00 01 77 72; "BD" and every other value, null included, give 00 89 77
        /// 72. The write goes through the i2c field, which must already exist.
        /// </summary>
        public void writeToAddressx20()
        {
            string ternaryMode = pAccess.GetPropertyValue("Model", "pwmMode");
            byte[] data0x20 = new byte[4];

            if (ternaryMode == "AD")
            {
                data0x20[0] = 0x00;
                data0x20[1] = 0x01;
                data0x20[2] = 0x77;
                data0x20[3] = 0x72;
            }
            else if (ternaryMode == "BD")
            {
                data0x20[0] = 0x00;
                data0x20[1] = 0x89;
                data0x20[2] = 0x77;
                data0x20[3] = 0x72;
            }
            else
            {
                data0x20[0] = 0x00;
                data0x20[1] = 0x89;
                data0x20[2] = 0x77;
                data0x20[3] = 0x72;
            }
            writeI2C(data0x20, 4, 0x20);
        }

        /// <summary>
        /// Writes only in Ternary pwmMode, and reads ShutDown from a fixed component name instead
        /// of a parameter. "0" writes 0x08 to 0x05; anything else, null included, writes 0x40.
        /// Other modes write nothing.
        /// </summary>
        public void writeToAddressx05()
        {
            string ShutDownStatus = pAccess.GetPropertyValue("TAS57xxEVM", "ShutDown");
            string ternaryMode = pAccess.GetPropertyValue("Model", "pwmMode");

            if (!string.IsNullOrEmpty(ternaryMode) && ternaryMode.Equals("Ternary"))
            {
                byte[] data0x05 = new byte[1];

                if (ShutDownStatus == "0")
                {

                    data0x05[0] = 0x08;

                    writeI2C(data0x05, 1, 0x05);
                }
                else
                {
                    data0x05[0] = 0x40;

                    writeI2C(data0x05, 1, 0x05);
                }

            }
        }
        /// <summary>
        /// CurrentDevice and DRCBand must be non-null. Only TAS5715 gets writes. NoDRC writes just
        /// register 0x1B, while one- and two-band also write the 0x46 word (00 00 00 03 or 00 02 06
        /// 23).
        /// </summary>
        public void writeTo0x46ForTas5715()
        {
            string CurrentDevice = pAccess.GetPropertyValue("Model", "CurrentDevice");
            string DRCBand = pAccess.GetPropertyValue("Model", "DRCBand");
            if (CurrentDevice.Equals("TAS5715") && DRCBand.Equals("NoDRC"))
            {
                if (i2c == null){
                    i2c = new I2C();
                }

                // NoDRC needs only the single 0x1B byte, so a one-byte buffer is enough.
                byte[] data0x48 = new byte[1];
                int length0x48 = 1;
                byte address0x48 = 0x1B;
                data0x48[0] = 0x00;
                length0x48 = 0x1;
                writeI2C(data0x48, length0x48, address0x48);
            }
            else if (CurrentDevice.Equals("TAS5715") && DRCBand.Equals("OneBandDRC"))
            {
                if (i2c == null){
                    i2c = new I2C();
                }
                byte[] data0x48 = new byte[4];
                int length0x48 = 1;
                byte address0x48 = 0x1B;
                data0x48[0] = 0x00;
                length0x48 = 0x1;
                writeI2C(data0x48, length0x48, address0x48);
 
                // The one-band word, 00 00 00 03, as band "1" writes it.
                length0x48 = 0x4;
                address0x48 = 0x46;
                data0x48[0] = 0x00;
                data0x48[1] = 0x00;
                data0x48[2] = 0x00;
                data0x48[3] = 0x03;

                
                writeI2C(data0x48, length0x48, address0x48);
            }
            else if (CurrentDevice.Equals("TAS5715") && DRCBand.Equals("TwoBandDRC"))
            {
                if (i2c == null)
                {
                    i2c = new I2C();
                }

                byte[] data0x48 = new byte[4];
                int length0x48 = 1;
                byte address0x48 = 0x1B;
                data0x48[0] = 0x00;
                length0x48 = 0x1;
                writeI2C(data0x48, length0x48, address0x48);
              
                length0x48 = 0x4;
                address0x48 = 0x46;
                data0x48[0] = 0x00;
                data0x48[1] = 0x02;
                data0x48[2] = 0x06;
                data0x48[3] = 0x23;


                writeI2C(data0x48, length0x48, address0x48);

            }


        }

        /// <summary>
        /// In Ternary pwmMode, rewrites 0x11 to 0x14 from ICD1 to ICD4 with the same fallbacks as
        /// the init sequences. It then writes 00 89 77 72 to 0x20, the word writeToAddressx20 uses
        /// outside AD mode. Any other mode writes nothing. The i2c field must already be set.
        /// </summary>
        public void writeForTernaryMode()
        {
            string ternaryMode = pAccess.GetPropertyValue("Model", "pwmMode");
            byte address0x70;
            int length0x70;
            byte[] data0x70 = new byte[4];

            if (!string.IsNullOrEmpty(ternaryMode) && ternaryMode.Equals("Ternary"))
            {

                address0x70 = 0x11;
                data0x70[0] = getRegisterValueFromProperty("ICD1", 0x77);
                length0x70 = 0x01;
                writeI2C(data0x70, length0x70, address0x70);

                address0x70 = 0x12;
                data0x70[0] = getRegisterValueFromProperty("ICD2", 0x7f);
                length0x70 = 0x01;
                writeI2C(data0x70, length0x70, address0x70);

                address0x70 = 0x13;
                data0x70[0] = getRegisterValueFromProperty("ICD3", 0x77);
                length0x70 = 0x01;
                writeI2C(data0x70, length0x70, address0x70);

                address0x70 = 0x14;
                data0x70[0] = getRegisterValueFromProperty("ICD4", 0x14);
                length0x70 = 0x01;
                writeI2C(data0x70, length0x70, address0x70);

                writeI2C(new byte[] { 0x00, 0x89, 0x77, 0x72 }, 4, 0x20);

            }

        }
        #endregion
    }
}
