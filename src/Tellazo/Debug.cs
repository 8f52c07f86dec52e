/*
 * Colored console logging for the Tellazo namespace that prints only while the DebuggerConfig
 * asset's IS_DEBUG flag is set. Each Log call first loads that asset from Resources and builds the
 * color tag table once. It then wraps the message in an opening color tag and a closing color tag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tellazo { 
	public static class Debug{
		
		public enum eColor {
			kRed,
			kGreen,
			kYellow,
			kBlue,
			kGrey,
			kBlack,
			kWhite
		}

        static DebuggerConfig _debugConfig;

        static Dictionary<eColor, string> _colorReferences;

        #region log with color
		
        public static void Log(string logMessage){			
			Log(logMessage, eColor.kBlack);
		}

        public static void Log(string logMessage, eColor logColor) {
            m_LoadConfig();
            if (_debugConfig.IS_DEBUG) {
                UnityEngine.Debug.Log(m_GetColor(logColor) + logMessage + "</color>");
            }
        }

        #endregion

        #region private methods
        static void m_LoadConfig() {

            if(_debugConfig == null) {
                // Requires an asset named DebuggerConfig under a Resources folder; the loaded
                // reference is cached statically after the first call.
                _debugConfig = Resources.Load<DebuggerConfig>("DebuggerConfig");
            }

            if (_colorReferences == null) {
                _colorReferences = new Dictionary<eColor, string>();

                _colorReferences.Add(eColor.kBlack, "<color=black>");
                _colorReferences.Add(eColor.kWhite, "<color=white>");
                _colorReferences.Add(eColor.kRed, "<color=red>");
                _colorReferences.Add(eColor.kGreen, "<color=green>");
                _colorReferences.Add(eColor.kYellow, "<color=yellow>");
                _colorReferences.Add(eColor.kBlue, "<color=blue>");
                _colorReferences.Add(eColor.kGrey, "<color=grey>");
            }
        }

        static string m_GetColor(eColor colorCode) {
            // All seven colors are mapped, so white is used only for values cast from outside the
            // enum.
            return (_colorReferences.ContainsKey(colorCode)) ? _colorReferences[colorCode] : "<color=white>";
        }

        #endregion

    }
}
