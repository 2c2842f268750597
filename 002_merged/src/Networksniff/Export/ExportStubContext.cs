using System;
using System.Text;
using merged;

namespace Networksniff.Export
{
	internal sealed class ConditionType : DatabaseSettings
	{
		public byte[] variableHandle;
		public ConditionType(FunctionEventArgs reader)
		{
			var length = reader.FormatMenuItem(-2);
			variableHandle = reader.fkl(length);
		}

		public override string ToString()
		{
			return String.Format(WindowSite.FormatMenuItem(166367));
		}
	}

	internal sealed class Symbol : DatabaseSettings
	{
		public byte[] variableHandle;
		public Symbol(FunctionEventArgs reader)
		{
		var length = reader.FormatMenuItem(-2);
		variableHandle = reader.fkl(length);
		}
		public override string ToString()
		{
			return String.Format(WindowSite.FormatMenuItem(166367));
		}
	}

	internal sealed class StubSerializer : DatabaseSettings
	{
		public byte[] variableHandle;
		public StubSerializer(FunctionEventArgs reader)
		{
			var length = reader.FormatMenuItem(-2);
			variableHandle = reader.fkl(length);
		}
	}

	internal sealed class NetworkType : DatabaseSettings
	{
		public string variableHandle;
		public NetworkType(FunctionEventArgs reader)
		{
			variableHandle = reader.fkk();
		}

		public override string ToString()
		{
			return variableHandle;
		}
	}

	internal sealed class DialogStack : DatabaseSettings
	{
		public string variableHandle;
		public DialogStack(FunctionEventArgs reader)
		{
			variableHandle = reader.ConnectLine();
		}
		public override string ToString()
		{
			return string.Format(WindowSite.FormatMenuItem(72112), variableHandle);
		}
	}

	internal sealed class DeviceList : DatabaseSettings
	{
		public string variableHandle;
		public DeviceList(FunctionEventArgs reader)
		{
			variableHandle = reader.fkk();
		}
		public override string ToString()
		{
			return variableHandle;
		}
	}

	internal sealed class DialogDesigner : DatabaseSettings
	{
		public string variableHandle;
		public DialogDesigner(FunctionEventArgs reader)
		{
			variableHandle = reader.fkk();
		}
		public override string ToString()
		{
			return variableHandle;
		}
	}

	internal sealed class ConfigDesigner : DatabaseSettings
	{
		public ushort variableHandle;
		public byte kind;
		public byte uriList;
		public byte[] payload;
		public ConfigDesigner(FunctionEventArgs reader)
		{
			var length = reader.FormatMenuItem(-2);
			variableHandle = reader.fki();
			kind = reader.FormatMenuItem();
			uriList = reader.FormatMenuItem();
			length -= 4;
			payload = new byte[length];
			payload = reader.fkl(length);
		}
		public override string ToString()
		{
			StringBuilder payloadList = new StringBuilder();
			for (int i = 0; i < payload.Length; i++)
			{
				payloadList.AppendFormat(WindowSite.FormatMenuItem(147813), payload[i]);
			}
			return String.Format(WindowSite.FormatMenuItem(166510), variableHandle, kind, uriList, payloadList);
		}
	}

	internal sealed class DeploymentProvider : DatabaseSettings
	{
		public string variableHandle;
		public string uriList;
		public DeploymentProvider(FunctionEventArgs reader)
		{
			variableHandle = reader.ConnectLine();
			uriList = reader.ConnectLine();
		}

		public override string ToString()
		{
			return String.Format(WindowSite.FormatMenuItem(24155), variableHandle, uriList);
		}
	}

	internal sealed class GroupService : DatabaseSettings
	{
		public byte[] variableHandle;
		public GroupService(FunctionEventArgs reader)
		{

			reader.FormatMenuItem -= 2;
			var length = reader.fki();
			variableHandle = new byte[length];
			variableHandle = reader.fkl(length);

		}
		public override string ToString()
		{
			return String.Format(WindowSite.FormatMenuItem(166907), variableHandle.Length);
		}
	}
}
