/*
 * Picks the first adapter, in GetAllNetworkInterfaces order, that is up, is not loopback, PPP or
 * tunnel, and has a six-byte physical address. It returns that address as text and throws
 * CommunicationException when no adapter qualifies.
 */
using System;
using System.Net.NetworkInformation;
using AMG.Lasso;

namespace Zalnodor.Lasso {
    /// <summary>
    /// Lasso問い合わせの際にparamとして使用する「Mac Address」取得を行うクラス
    /// </summary>
    internal class NetworkAdapter {

        /// <summary>
        /// 取得した「MAC Address」返す
        /// </summary>
        public static string GetMacAddress() {
            string result = string.Empty;

            // システムで使用可能な NIC のリストを取得します。
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in interfaces) {
                // NIC がアクティブでなかったら無視する
                if (ni.OperationalStatus != OperationalStatus.Up) continue;
                // Loopback I/F は無視する
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                // ppp
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Ppp) continue;
                // トンネル
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;

                // NIC のメディアアクセスコントロール (MAC) アドレスを取得します。
                PhysicalAddress nicAddress = ni.GetPhysicalAddress();
                // バイト単位の MAC
                byte[] mac = nicAddress.GetAddressBytes();
                // MACアドレスが取得できないものは排除する
                if (mac == null) continue;
                // Only six-byte (48-bit) addresses count; empty or longer addresses are skipped.
                if (mac.Length != 6) continue;

                // Formats the address as six hex pairs joined by dashes, 17 characters; break
                // keeps the first match.
                result = BitConverter.ToString(mac);
                break;
            }

            // An empty result means no adapter qualified, which is reported as a communication
            // failure.
            if(string.IsNullOrEmpty(result)) {
                throw new CommunicationException("Network interface not available");
            }
            return result;
        }
    }
}
