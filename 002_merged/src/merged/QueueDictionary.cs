/*
 * Keeps a list of views that GenerateTemplate must set first. Assigning CopyAddin hides or shows
 * every one of them inside a callback passed to StubProvider.CopyAddin.
 */
using AppKit;
using Foundation;
using CoreAnimation;
using CoreGraphics;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace merged
{
	public sealed class QueueDictionary : DeploymentInvoker
	{
		public QueueDictionary ()
		{
		}
	
		List<NSView> panels;
		public void GenerateTemplate(List<NSView> flowPanel ) {
		
			panels = flowPanel;
		}
		    public bool CopyAddin { set {
				
				StubProvider.CopyAddin(()=>{
			
				
				panels.ForEach ((v) => {
					
					 v.Hidden = !value; 
				
				});
				}
				);
			}
}



	}
}
