/*
 * Combines three components per sample with a fixed 3×3 set of coefficients, for integer
 * (PathContext) and floating (DatabaseType) data. DisconnectClient first passes each component
 * through lastPath.SelectFunction. With three components, it replaces the working arrays with
 * transformed copies and copies the requested component's values into the caller's object. With a
 * single component the data passes through unchanged. The constructor zeroes two coefficients and
 * accepts only one or three components.
 */
using System;

namespace Mivoza.Pdf.NetStandard {

	internal class ControlTree : ControlInfo {
		
		/// <summary>
		/// These static coefficients are shared by all instances, and each constructor call resets
		/// both to 0. As a result, the first output takes nothing from the second component and the
		/// third output takes nothing from the third.
		/// </summary>
		internal static double lastTimer;
		internal static double lastValues;
		
		protected internal ControlTree(ResourceLoader handler, MenuType syncObjectLength) : base(handler, syncObjectLength) {
			ChangeMethod();
		}
		
		internal static double addressDisposed = 1;
		internal static double linePosition = 1.402f;
		internal static double filterAvailable = 1;
		internal static double optionsCollection = - 0.3441300093f;
		internal static double rootId = - 0.714139998f;
		internal static double queryAvailable = 1;
		internal static double uriCache = 1.772f;
		
		internal static ResourceLoader CleanForm(ResourceLoader handler, MenuType syncObjectLength) {
			return new ControlTree(handler, syncObjectLength);
		}
		
		/// <summary>
		/// kind comes from ShowReference: 3 selects the integer arrays and 4 the floating ones. Any
		/// other value only resets uri and firstVersion.
		/// </summary>
		internal override ControlEditor DisconnectClient(ControlEditor handler, int syncObjectLength) {
			
			var kind = handler.ShowReference;
			
			for (var index = 0; index < fontInitialized; index++) {
				ConnectActivity(rootUrl[index], handler);
				ConnectActivity(reason[index], handler);
				ConnectActivity(parentSyncObject[index], handler);
				ConnectActivity(filterInstance[index], handler);
				// Only the integer working array is replaced with the result of
				// lastPath.SelectFunction here.
				parentSyncObject[index] = (PathContext) lastPath.SelectFunction(parentSyncObject[index], index);
			}
			
			if (kind == 3) {
				if (fontInitialized == 1) {
					rootUrl[syncObjectLength] = parentSyncObject[syncObjectLength];
				} else {
					// With three components, all of them are transformed together, and the whole
					// result array replaces rootUrl.
					rootUrl = TestComponent(parentSyncObject);
				}
				
				handler.lastName = parentSyncObject[syncObjectLength].lastName;
				handler.SelectMenuItem = rootUrl[syncObjectLength].SelectMenuItem;
			}
			
			if (kind == 4) {
				if (fontInitialized == 1) {
					reason[syncObjectLength] = filterInstance[syncObjectLength];
				} else {
					reason = TestComponent(filterInstance);
				}
				
				handler.lastName = filterInstance[syncObjectLength].lastName;
				handler.SelectMenuItem = reason[syncObjectLength].SelectMenuItem;
			}
			
			handler.uri = 0;
			handler.firstVersion = handler.nextAddress;
			
			return handler;
			
		}
		
		internal override ControlEditor SelectFunction(ControlEditor handler, int syncObjectLength) {
			return DisconnectClient(handler, syncObjectLength);
		}
		
		/// <summary>
		/// Requires exactly three components. The first component's containerAvailable ×
		/// nextAddress is the sample count for all three; a 4 × 3 component gives 12 samples per
		/// output. Each source is read from its own uri offset, and results are written from index
		/// 0.
		/// </summary>
		private static DatabaseType[] TestComponent(DatabaseType[] handler) {
			
			if (handler.Length != 3) {
				throw new ArgumentException("bad input array Size");
			}
			
			var size = handler[0].containerAvailable * handler[0].nextAddress;
			
			var result = new DatabaseType[3];
			
			var resultStart = new double[3][];
			var sourceStart = new double[3][];
			
			for (var syncObjectLength = 0; syncObjectLength < 3; syncObjectLength++) {
				
				sourceStart[syncObjectLength] = handler[syncObjectLength].CopyResource;
				
				result[syncObjectLength] = new DatabaseType();
				
				ConnectActivity(result[syncObjectLength], handler[syncObjectLength]);
				
				result[syncObjectLength].uri = handler[syncObjectLength].uri;
				
				resultStart[syncObjectLength] = new double[size];
				result[syncObjectLength].SelectMenuItem = resultStart[syncObjectLength];
				
			}
			
			for (var syncObjectLength = 0; syncObjectLength < size; syncObjectLength++) {
				// Output 0 = c0 + lastTimer·c1 + 1.402·c2. Output 1 = c0 − 0.34413·c1 −
				// 0.71414·c2. Output 2 = c0 + 1.772·c1 + lastValues·c2. For c0 = 100, c1 = 0 and
				// c2 = 10, the outputs are about 114.02, 92.86 and 100.
				resultStart[0][syncObjectLength] = addressDisposed * sourceStart[0][handler[0].uri + syncObjectLength] + lastTimer * sourceStart[1][handler[1].uri + syncObjectLength] + linePosition * sourceStart[2][handler[2].uri + syncObjectLength];
				resultStart[1][syncObjectLength] = filterAvailable * sourceStart[0][handler[0].uri + syncObjectLength] + optionsCollection * sourceStart[1][handler[1].uri + syncObjectLength] + rootId * sourceStart[2][handler[2].uri + syncObjectLength];
				resultStart[2][syncObjectLength] = queryAvailable * sourceStart[0][handler[0].uri + syncObjectLength] + uriCache * sourceStart[1][handler[1].uri + syncObjectLength] + lastValues * sourceStart[2][handler[2].uri + syncObjectLength];
			}
			
			return result;
			
		}
		
		private static PathContext[] TestComponent(PathContext[] handler) {
			
			if (handler.Length != 3) {
				throw new ArgumentException("bad input array Size");
			}
			
			// total Matrix Size
			var size = handler[0].containerAvailable * handler[0].nextAddress;
			
			var result = new PathContext[3];
			
			var resultStart = new int[3][];
			var sourceStart = new int[3][];
			
			for (var syncObjectLength = 0; syncObjectLength < 3; syncObjectLength++) {
				
				sourceStart[syncObjectLength] = handler[syncObjectLength].SaveStore;
				
				result[syncObjectLength] = new PathContext();
				
				ConnectActivity(result[syncObjectLength], handler[syncObjectLength]);
				
				result[syncObjectLength].uri = handler[syncObjectLength].uri;
				
				resultStart[syncObjectLength] = new int[size];
				result[syncObjectLength].SelectMenuItem = resultStart[syncObjectLength];
				
				
			}
			
			for (var syncObjectLength = 0; syncObjectLength < size; syncObjectLength++) {
				// Uses the same formulas, and the cast to int truncates toward zero: 114.02
				// becomes 114 and −3.7 becomes −3.
				resultStart[0][syncObjectLength] = (int) (addressDisposed * sourceStart[0][handler[0].uri + syncObjectLength] + lastTimer * sourceStart[1][handler[1].uri + syncObjectLength] + linePosition * sourceStart[2][handler[2].uri + syncObjectLength]);
				resultStart[1][syncObjectLength] = (int) (filterAvailable * sourceStart[0][handler[0].uri + syncObjectLength] + optionsCollection * sourceStart[1][handler[1].uri + syncObjectLength] + rootId * sourceStart[2][handler[2].uri + syncObjectLength]);
				resultStart[2][syncObjectLength] = (int) (queryAvailable * sourceStart[0][handler[0].uri + syncObjectLength] + uriCache * sourceStart[1][handler[1].uri + syncObjectLength] + lastValues * sourceStart[2][handler[2].uri + syncObjectLength]);
			}
			
			return result;
			
		}
		
		/// <summary>
		/// Throws unless the component count is 1 or 3.
		/// </summary>
		private void ChangeMethod() {
			
			lastTimer = 0;
			lastValues = 0;
			
			if (fontInitialized != 1) {
				if (fontInitialized != 3) {
					throw new System.Exception();
				}
			}
			
		}
		
	}
}
