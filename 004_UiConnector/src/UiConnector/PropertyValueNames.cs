/*
 * GetCurrentValueName of the partial property classes, which their explicit
 * IDynamicProperty2.GetCurrentValueName forwards to. None of these properties has a named value:
 * the palette then shows the value that GetCurrentValueData gives. The first nine come from the
 * classes' BricsCAD twins (DynamicPropertiesGeneral.cs, CustomProperties.cs,
 * GraphLabelsHeightProperty.2.cs, HatchPatternsProperty.2.cs,
 * MiteroEntityHatchTransparencyProperty.2.cs, MiteroEntityShowHatchProperty.2.cs); the others answer in the same way with E_NOTIMPL.
 * The profile style properties also get the BOOL constants their answers use.
 */
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
    public partial class ProfileDimTxtSizeProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }
    }

    public partial class ProfileTxtSizeProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }
    }

    public partial class EnvelopeLTypeProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }
    }

    public partial class AxlesTracesLTypeProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }
    }

    public partial class PathLTypeProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class GraphLabelsHeightProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class HatchPatternsProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class MiteroEntityHatchTransparencyProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class MiteroEntityShowHatchProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class GraphOwnerNameProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class GraphXScaleProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class GraphYScaleProperty
    {
        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class ProfileStyleGeneralProperty
    {
        // The Win32 BOOL values that IsPropertyEnabled and IsPropertyReadOnly answer with.
        private const int TRUE = 1;
        private const int FALSE = 0;

        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class ProfileStyleAxlesProperty
    {
        // The Win32 BOOL values that IsPropertyEnabled and IsPropertyReadOnly answer with.
        private const int TRUE = 1;
        private const int FALSE = 0;

        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class ProfileStyleSteeringProperty
    {
        // The Win32 BOOL values that IsPropertyEnabled and IsPropertyReadOnly answer with.
        private const int TRUE = 1;
        private const int FALSE = 0;

        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }

    public partial class ProfileStyleCouplingsProperty
    {
        // The Win32 BOOL values that IsPropertyEnabled and IsPropertyReadOnly answer with.
        private const int TRUE = 1;
        private const int FALSE = 0;

        public void GetCurrentValueName(out string szName)
        {
            // E_NOTIMPL
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
    }
}
