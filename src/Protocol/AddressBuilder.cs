/*
 * Builds, once at construction, the destination address choices for the current protocol, along
 * with a matching list of ECU entries whose ids are the one-byte addresses those choices target.
 * The constructor sets 29-bit mode from the protocol's address data. buildAddressList then clears
 * both lists and fills them through one of the populate paths. These read the protocol's broadcast
 * and base destination addresses, the vehicle's ECU and transmit-address lists, and the generic
 * address list. The first entry becomes defaultValue, and both lists are exposed only as copies.
 */
using System;
using System.Collections.Generic;
using static SharedObjects.Misc.XmlClass;
using SharedObjects.Misc;
using SharedObjects.Protocol;

namespace Protocol {
    public class AddressBuilder {
        List<String> destinationAddressList = new List<string>();

        List<vehicle.ecuData> ecuDataList = new List<vehicle.ecuData>();

        /// <summary>
        /// Returns a fresh copy on each call, so callers cannot change the built list. Entries are
        /// display strings, mostly a hex value followed by a label such as Raw or Generic.
        /// </summary>
        public IEnumerable<String> destinationAddresses {
            get {
                return new List<String>(destinationAddressList);
            }
        }

        /// <summary>
        /// Gets one entry for each Raw or Generic address added. Broadcast and Template choices,
        /// and addresses added as given, get no ECU entry.
        /// </summary>
        public IEnumerable<vehicle.ecuData> ecus {
            get {
                return new List<vehicle.ecuData>(ecuDataList);
            }
        }

        /// <summary>
        /// Stays null when no address was produced, because it is set only when the list has a
        /// first entry.
        /// </summary>
        public String defaultValue { get; private set; }

        private bool is29bit;
        private ProtocolItemWrapper currentProtocolItemWrapper;
        private vehicle vehicle;
        private uint sourceAddress;

        public AddressBuilder(ProtocolItemWrapper currentProtocolItemWrapper, vehicle vehicle, uint sourceAddress) {
            this.currentProtocolItemWrapper = currentProtocolItemWrapper;
            this.vehicle = vehicle;
            if ((this.currentProtocolItemWrapper != null) && (this.currentProtocolItemWrapper.addressData != null)) {
                // Only an explicit 29 selects the 29-bit path. A missing wrapper or missing
                // address data counts as not 29-bit, so the 29-bit paths always see non-null
                // address data.
                this.is29bit = (this.currentProtocolItemWrapper.addressData.bits == 29);
            } else {
                this.is29bit = false;
            }
            this.sourceAddress = sourceAddress;
            this.buildAddressList();
        }

        private void buildAddressList() {
            destinationAddressList.Clear();
            ecuDataList.Clear();
            if (is29bit) {
                populate29bitDestAddress();
            } else {
                populateOtherDestAddresses();
            }
            // The first entry becomes the default, which is why each populate path adds its
            // broadcast choice first when it has one.
            if ((destinationAddressList.Count > 0) && (destinationAddressList[0] != null)) {
                defaultValue = destinationAddressList[0];
            }
        }

        private void populateOtherDestAddresses() {
            // On the non-29-bit path, the broadcast address and, when ECUs are known, the base
            // destination are added exactly as given, without parsing or a label.
            if ((this.currentProtocolItemWrapper != null) && (this.currentProtocolItemWrapper.addressData != null)) {
                if (!String.IsNullOrEmpty(this.currentProtocolItemWrapper.addressData.broadcastAddress)) {  // add broadcast address
                    destinationAddressList.Add(this.currentProtocolItemWrapper.addressData.broadcastAddress);
                }
                // When the vehicle already lists ECUs, only the base destination is offered and no
                // ECU entries are added here.
                if ((vehicle.ecus != null) && (vehicle.ecus.Count > 0)) {
                    if (!String.IsNullOrEmpty(this.currentProtocolItemWrapper.addressData.baseDestinationAddress)) {
                        destinationAddressList.Add(currentProtocolItemWrapper.addressData.baseDestinationAddress);
                    }
                } else if (this.currentProtocolItemWrapper.addressData.bits == 11) {
                    if (!String.IsNullOrEmpty(this.currentProtocolItemWrapper.addressData.baseDestinationAddress)) {
                        uint baseDestAddr = Utils.hexParse(this.currentProtocolItemWrapper.addressData.baseDestinationAddress);
                        // ORs rather than adds 0 to 6 into the base. A base parsing to 0x7e0 gives
                        // 0x7e0 to 0x7e6, but a base of 0x7e1 gives 0x7e1 twice, since 0x7e1|0 and
                        // 0x7e1|1 are equal.
                        for (uint i = 0; i < 7; i++) {
                            uint destAddress = baseDestAddr | i;
                            // x2 is only a minimum width, so a three-digit value such as 0x7e3
                            // prints in full.
                            destinationAddressList.Add("0x" + destAddress.ToString("x2") + " Raw");
                            addEcu("0x" + destAddress.ToString("x2"));
                        }
                    }
                } else {
                    if (!String.IsNullOrEmpty(this.currentProtocolItemWrapper.addressData.baseDestinationAddress)) {  // add generic addresses
                        // Here the base value only decides whether anything is added; each generic
                        // address is offered as it is.
                        foreach (uint address in Protocols.genericAddressList) {
                            destinationAddressList.Add("0x" + address.ToString("x2") + " Generic");
                            addEcu("0x" + address.ToString("x2"));
                        }
                    }
                }
            }
        }

        private void populate29bitDestAddress() {
            // Because is29bit implies non-null address data, the fallback is reached only when
            // sourceAddress is 0.
            if ((currentProtocolItemWrapper != null) && (currentProtocolItemWrapper.addressData != null) && (sourceAddress != 0)) {
                default29bitDestAddress();
            } else {
                fallback29bitDestAddress();
            }
        }

        private void default29bitDestAddress() {
            if (!String.IsNullOrEmpty(currentProtocolItemWrapper.addressData.broadcastAddress)) {  // add broadcast address
                uint broadcastAddress = Utils.hexParse(currentProtocolItemWrapper.addressData.broadcastAddress);
                // For example, broadcast 0x12340000 with source 0x55 gives 0x12340055, printed as
                // eight hex digits.
                broadcastAddress |= sourceAddress;
                destinationAddressList.Add("0x" + broadcastAddress.ToString("x8") + " Broadcast");
            }
            if (!String.IsNullOrEmpty(currentProtocolItemWrapper.addressData.baseDestinationAddress)) {  // add generic addresses
                uint baseDestAddr = Utils.hexParse(currentProtocolItemWrapper.addressData.baseDestinationAddress);
                baseDestAddr |= sourceAddress;
                if ((vehicle.ecus != null) && (vehicle.ecus.Count > 0)) {
                    destinationAddressList.Add("0x" + baseDestAddr.ToString("x8") + " Template");
                } else {
                    // Without known ECUs, the vehicle's 29-bit transmit addresses are used in
                    // preference to the generic list.
                    if ((vehicle.addressbits == 29) && (vehicle.txaddrlist.Count > 0)) {
                        foreach (vehicle.addrlist addr in vehicle.txaddrlist) {
                            if (!addr.broadcast) {
                                uint bda = baseDestAddr;
                                // Only bits 8-15 of each transmit address are kept and ORed into
                                // the base. Base 0x12340055 with address 0x00006600 gives
                                // 0x12346655 and ECU id 0x66.
                                uint destAddr = Utils.hexParse(addr.address) & 0xff00;
                                bda |= destAddr;
                                destinationAddressList.Add("0x" + bda.ToString("x8") + " Raw");
                                addEcu("0x" + ((destAddr >> 8) & 0xff).ToString("x2"));
                            }
                        }
                    } else {
                        foreach (uint address in Protocols.genericAddressList) {
                            uint selectionValue = baseDestAddr;
                            // Places the generic address in bits 8-15: 0x20 becomes 0x2000, so
                            // base 0x12340055 gives 0x12342055.
                            selectionValue |= (address << 8);
                            destinationAddressList.Add("0x" + selectionValue.ToString("x8") + " Generic");
                            addEcu("0x" + address.ToString("x2"));
                        }
                    }
                }
            }
        }

        private void fallback29bitDestAddress() {
            // The vehicle's transmit addresses are used as given here. The broadcast ones are
            // added in a first pass so that one of them becomes defaultValue.
            if (vehicle.addressbits == 29) {
                foreach (vehicle.addrlist addr in vehicle.txaddrlist) {
                    if (addr.broadcast) {
                        destinationAddressList.Add(addr.address + " Broadcast.");
                    }
                }
                foreach (vehicle.addrlist addr in vehicle.txaddrlist) {
                    if (!addr.broadcast) {
                        destinationAddressList.Add(addr.address + " Raw.");
                        // As in default29bitDestAddress, the ECU id is bits 8-15 of the address.
                        uint destAddr = Utils.hexParse(addr.address) & 0xff00;
                        addEcu("0x" + ((destAddr >> 8) & 0xff).ToString("x2"));
                    }
                }
            } else {
                if (currentProtocolItemWrapper != null && (currentProtocolItemWrapper.addressData != null)) {
                    // Take the baseDestinationAddress, set the source address then use the generic list to fill out the final address
                    uint baseDestAddr = Utils.hexParse(currentProtocolItemWrapper.addressData.baseDestinationAddress);
                    // This path is reached only with sourceAddress 0, so the OR leaves the parsed
                    // base unchanged.
                    baseDestAddr |= sourceAddress;
                    foreach (uint address in Protocols.genericAddressList) {
                        uint selectionValue = baseDestAddr;
                        selectionValue |= (address << 8);
                        destinationAddressList.Add("0x" + selectionValue.ToString("x8") + " Generic");
                        addEcu("0x" + address.ToString("x2"));
                    }
                }
            }
        }

        private void addEcu(string ecuAddress) {
            vehicle.ecuData ecu = new vehicle.ecuData();
            ecu.id = ecuAddress;
            ecu.name = String.Empty;
            ecuDataList.Add(ecu);
        }
    }
}
