/*
 * Re-centres integer samples after they pass through lastPath.SelectFunction, and forwards
 * floating samples unchanged. The constructor accepts only one or three components.
 */
using System;

namespace Mivoza.Pdf.NetStandard {

	internal class LineLoader : ControlInfo {
		
		protected internal LineLoader(ResourceLoader handler, MenuType syncObjectLength)
			: base(handler, syncObjectLength) {
			ChangeMethod();
		}
		
		internal static ResourceLoader CleanForm(ResourceLoader handler, MenuType syncObjectLength) {
			return new LineLoader(handler, syncObjectLength);
		}
		
		internal override ControlEditor DisconnectClient(ControlEditor handler, int syncObjectLength) {
			
			var kind = handler.ShowReference;
			
			// range is 2 raised to lastPath.AddSelection for this component. Each integer sample s
			// becomes 2·(s + range/2 − 0.375·range) − range/2. With range 256, s = 0 gives −64 and
			// s = 10 gives −44. A kind other than 3 or 4 returns handler untouched.
			var range = Math.Pow(2, lastPath.AddSelection(syncObjectLength));
			
			var middleValue = range * 0.375;
			
			if (kind == 3) {
				
				var pathContext = (PathContext) lastPath.SelectFunction(handler, syncObjectLength);
				
				for (var index = 0; index < pathContext.lockLength.Length; index++) {
					
					var sample = pathContext.lockLength[index];
					
					sample += (int) (range / 2);
					
					sample -= (int) middleValue;
					
					sample *= 2;
					
					sample -= (int) (range / 2);
					
					pathContext.lockLength[index] = sample;
					
				}
				
				handler = pathContext;
				
			} else if (kind == 4) {
				
				handler = (DatabaseType) lastPath.SelectFunction(handler, syncObjectLength);
				
			}
			
			return handler;
			
		}
		
		internal override ControlEditor SelectFunction(ControlEditor handler, int syncObjectLength) {
			return DisconnectClient(handler, syncObjectLength);
		}
		
		private void ChangeMethod() {
			
			if (fontInitialized != 1) {
				if (fontInitialized != 3) {
					throw new Exception();
				}
			}
			
		}
		
	}
}
