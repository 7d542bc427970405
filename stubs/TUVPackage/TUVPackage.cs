/*
 * STAND-IN (stubs/): the LCC package of the detector ACQ-TUV (its web service ACQ-TUV.asmx and its
 * device object TUVCom in ElveZa.ControlTUV.dll), which belongs to that instrument and can't be had
 * here. The LCC counts a detector only when the installation supports its type, that is when its
 * .asmx is in the Web Services folder (InstrCom.SupportedInstrumentTypes; SystemCom.GetDetectorsInfo),
 * and LCCServer registers the device object of each .asmx. The detector's own page and methods can't
 * be had, so both classes are empty; the System device reaches the detector through the instrument
 * framework stand-in.
 */
using System;
using System.Web.Services;

namespace ElveZa
{
    public class TUVService : WebService
    {
    }

    public class TUVCom : MarshalByRefObject
    {
    }
}
