using System;
using System.Collections.Generic;
using System.IO.Ports;

/// <summary>
/// Base of PortSession and SerialDeviceSession2: the DeviceBase2 state and jobs under the readable
/// names these sessions use. Its connect takes a cancel token and a one-shot flag instead of
/// reading Logger.CancelRequested and yh.
/// DecodeFrame is the decode-only job in DeviceBase2 but the send-and-decode job here, so this
/// class declares a new DecodeFrame; through a DeviceBase2 reference DecodeFrame still decodes only.
/// </summary>
public class DeviceBase : DeviceBase2
{
    // ---- State (each name is the DeviceBase2 field) ----

    protected SerialPort port
    {
        get { return this.yc; }
        set { this.yc = value; }
    }

    protected SerialPort myPort
    {
        get { return this.yc; }
        set { this.yc = value; }
    }

    protected byte settings_PORT_BITS
    {
        get { return this.xg; }
        set { this.xg = value; }
    }

    protected byte headerAddress
    {
        get { return this.xg; }
        set { this.xg = value; }
    }

    protected List<DeviceEntry> _Macros
    {
        get { return this.xp; }
        set { this.xp = value; }
    }

    protected List<DeviceEntry> ecuInfo
    {
        get { return this.xp; }
        set { this.xp = value; }
    }

    protected List<DeviceEntry> _Logs
    {
        get { return this.xo; }
        set { this.xo = value; }
    }

    protected List<DeviceEntry> readItems
    {
        get { return this.xo; }
        set { this.xo = value; }
    }

    protected bool FLAG_DO_STOP_THREAD
    {
        get { return this.xi; }
        set { this.xi = value; }
    }

    protected bool ecuDone
    {
        get { return this.xi; }
        set { this.xi = value; }
    }

    protected bool isConnected
    {
        get { return this.xh; }
        set { this.xh = value; }
    }

    protected bool commEnabled
    {
        get { return this.xh; }
        set { this.xh = value; }
    }

    protected bool isPortBusy
    {
        get { return this.xj; }
        set { this.xj = value; }
    }

    protected bool portBusy
    {
        get { return this.xj; }
        set { this.xj = value; }
    }

    protected bool isReadMonitorStatus
    {
        get { return this.xq; }
        set { this.xq = value; }
    }

    protected bool cycleCompleted
    {
        get { return this.xq; }
        set { this.xq = value; }
    }

    protected int IgnitionWasOFFDetected
    {
        get { return this.xk; }
        set { this.xk = value; }
    }

    protected int lastTransfer
    {
        get { return this.xk; }
        set { this.xk = value; }
    }

    protected int readErrorCount
    {
        get { return this.xr; }
        set { this.xr = value; }
    }

    protected int consecutiveTesterPresentErrors
    {
        get { return this.xr; }
        set { this.xr = value; }
    }

    protected int responseDelay
    {
        get { return this.xt; }
        set { this.xt = value; }
    }

    protected string LAST_ENGINE_CODES
    {
        get { return this.xv; }
        set { this.xv = value; }
    }

    protected string programmingReply
    {
        get { return this.xv; }
        set { this.xv = value; }
    }

    protected string LAST_ERROR_DESC
    {
        get { return this.xw; }
        set { this.xw = value; }
    }

    protected string communicationError
    {
        get { return this.xw; }
        set { this.xw = value; }
    }

    protected string LAST_ERROR_CODES
    {
        get { return this.xz; }
        set { this.xz = value; }
    }

    protected string detectedCodes
    {
        get { return this.xz; }
        set { this.xz = value; }
    }

    protected string LAST_ECU_PROTOCOL
    {
        get { return this.xl; }
        set { this.xl = value; }
    }

    protected Random ran
    {
        get { return this.yb; }
    }

    protected Random rand
    {
        get { return this.yb; }
    }

    // ---- Helpers (each name is the DeviceBase2 helper) ----

    protected void NotifyStateChanged()
    {
        this.yv();
    }

    protected void invokeBar()
    {
        this.yv();
    }

    protected void closeLog(bool lostConnection)
    {
        this.yn(lostConnection);
    }

    protected void ecuGlobalDone(bool lostConnection)
    {
        this.yn(lostConnection);
    }

    protected void WaitEndOfThread(bool forced)
    {
        this.yo(forced);
    }

    protected void handleEnd(bool forced)
    {
        this.yo(forced);
    }

    protected void ReportCommandResult(bool hasResult, string status, string details)
    {
        this.ym(hasResult, status, details);
    }

    protected void onStatsReceived(bool hasResult, string status, string details)
    {
        this.ym(hasResult, status, details);
    }

    protected string FormatData(byte[] data, string key, string[] tags, string extra)
    {
        return this.ym(data, key, tags, extra);
    }

    protected string formatValue(byte[] data, string key, string[] tags, string extra)
    {
        return this.ym(data, key, tags, extra);
    }

    // ---- Job A: the token may be null; oneShot closes after the identification ----

    public override void yr()
    {
        this.RunSession(null, this.yh != ConnectionMode.Normal);
    }

    public virtual void RunSession(CancelToken token, bool oneShot)
    {
        this.Connect(token, oneShot);
    }

    public virtual void Connect(CancelToken token, bool oneShot)
    {
        this.RunSession(token, oneShot);
    }

    // ---- Job C: read the fault codes ----

    public override List<LabelInfo> ys()
    {
        return this.ReadAllRecords();
    }

    public virtual List<LabelInfo> ReadAllRecords()
    {
        return this.ReadChannelList();
    }

    public virtual List<LabelInfo> ReadChannelList()
    {
        return this.ReadAllRecords();
    }

    // ---- Job D: clear the fault codes ----

    public override void yt()
    {
        this.BuildConfigFrame();
    }

    public virtual void BuildConfigFrame()
    {
        this.InitializeFrames();
    }

    public virtual void InitializeFrames()
    {
        this.BuildConfigFrame();
    }

    // ---- Job E: run one command entry ----

    protected override void yu(DeviceEntry entry)
    {
        this.ProcessCommand(entry);
    }

    protected virtual void ProcessCommand(DeviceEntry entry)
    {
        this.DispatchRequest(entry);
    }

    protected virtual void DispatchRequest(DeviceEntry entry)
    {
        this.ProcessCommand(entry);
    }

    // ---- Job F: send a request and decode its reply ----

    public override string yr(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeFrame(request, key, offset, length, tags, extra);
    }

    public new virtual string DecodeFrame(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.ParseResponse(request, key, offset, length, tags, extra);
    }

    public virtual string ParseResponse(byte[] request, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeFrame(request, key, offset, length, tags, extra);
    }

    // ---- Job G: decode the value out of a reply ----

    public override string ys(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeSlice(response, key, offset, length, tags, extra);
    }

    public virtual string DecodeSlice(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodePayload(response, key, offset, length, tags, extra);
    }

    public virtual string DecodePayload(byte[] response, string key, int offset, int length, string[] tags, string extra)
    {
        return this.DecodeSlice(response, key, offset, length, tags, extra);
    }
}
