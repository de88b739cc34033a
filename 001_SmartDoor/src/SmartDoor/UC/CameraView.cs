/*
 * Shows one camera stream inside a picture box by handing the box's window handle to a native
 * renderer set up as a one-cell grid. Start looks up the stream address by index in
 * Program.cameras, builds the renderer if none exists, puts the camera in cell 0 and starts
 * playback. Stop shuts the renderer down and drops the reference, so the next Start builds a fresh
 * one. Resizes of the picture box reach the renderer under the same lock that guards the overlay
 * state. The capture button asks the renderer for its latest frame and writes it as a JPEG.
 */
using CameraWall;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelsaTro;

namespace SmartDoor.UC
{
    public class CameraView : UserControl
    {
        /// <summary>
        /// Start sets this to false and Stop sets it to true; the resize handler checks it so that
        /// a resize arriving after Stop never reaches the renderer.
        /// </summary>
        private bool m_formClosed;
        private int m_trackingFrameIndex;
        private const int MAX_CENTROIDS = 20;
        private const int MAX_MISSING_FRAMES = 10;
        /// <summary>
        /// Null before Start, after Stop, and when the stream address is blank. Every method that
        /// uses it checks for null first.
        /// </summary>
        private CameraWall.CameraWall _displayWall;
        private bool _displayInited;
        private Color pinkColor = Color.FromArgb(255, 1, 228);
        private Color blueColor = Color.FromArgb(0, 176, 236);
        private List<int> m_IDshowns = new List<int>();
        private List<int> m_IDs = new List<int>();
        private List<List<Point>> m_centroids = new List<List<Point>>();
        private readonly List<int> m_lastSeenFrames = new List<int>();
        private object _lockerRect = new object();
        private List<Rectangle> _rects = new List<Rectangle>();
        /// <summary>
        /// Stays -1 until Start. The same value indexes Program.cameras and serves as the camera id
        /// given to the renderer, and the label shows it plus one, so index 0 reads "CAMERA 1".
        /// </summary>
        public int _camIdx = -1;
        private Pen _penDash = new Pen(Color.Blue, 6f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
        private Pen _penRect = new Pen(Color.Lime, 6f);
        private Pen _limePen = new Pen(Color.Lime, 6);
        private Pen _yellowPen = new Pen(Color.Yellow, 6);
        private SolidBrush _pinkBrush = new SolidBrush(Color.FromArgb(255, 1, 228));
        private SolidBrush _whiteBrush = new SolidBrush(Color.White);
        private int _fontSize = 30;
        private int _PADDING = 10;
        private Font font = new Font("Arial", 30, FontStyle.Bold, GraphicsUnit.Pixel);
        private AtomicBool _isReading = new AtomicBool(true);
        private CancellationTokenSource _aiLoopCts;
        private Task _detectLoopTask;
        private ulong _lastAiFrameId;
        private PointF _shipCenter = new PointF(0.95f, 0.88f);
        /// <summary>
        /// Taken by Start, by the Disposed handler and by the resize handler, so overlay-ready
        /// changes and renderer resizes do not interleave.
        /// </summary>
        private readonly object _ptzHudSync = new object();
        private double _pan = double.NaN;
        private double _zoom = double.NaN;
        private int _sourceWidth;
        private int _sourceHeight;
        private string _lastPlcHudKey;
        private const float CameraFov = 45f;
        private const double MinZoom = 1.0;
        private const double MaxZoom = 25.0;
        private bool _ptzHudReady;
        private Size _ptzHudSize;
        /// <summary>
        /// Written with Volatile.Write so that a reader on another thread sees the latest size
        /// rather than a cached one.
        /// </summary>
        private int _hudWidth;
        private int _hudHeight;
        private PTZAxisState m_panState = new PTZAxisState();
        private PTZAxisState m_tiltState = new PTZAxisState();
        private int _selectionGeneration;
        private volatile int _selectedTrackId = -1;
        private bool _hasSelectedTarget;
        private int _selectedMissedFrames;
        private int _selectionVersion;
        private long _detectionSequence;
        private readonly object _lockerGate = new object();
        private Size _displayedFrameSize = Size.Empty;
        private int _displayedSelectedIndex = -1;
        /// <summary>
        /// Ratio of source resolution to displayed size; both stay 1 while _resolution is empty.
        /// </summary>
        private float _scaleX = 1f;
        private float _scaleY = 1f;
        private Size _resolution = Size.Empty;
        private const double SelectedMinIoU = 0.1;
        private const double SelectedMinBestGap = 0.08;
        private const int SelectedMaxMissedFrames = 2;
        private const float DeadZone = 0.05f;
        private const float MaxError = 0.45f;
        private const int MinSpeed = 1;
        private const int MaxSpeed = 7;
        private const float Smoothing = 0.3f;
        private const int SpeedThreshold = 1;
        private IContainer components;
        private BackgroundWorker workerLoading;
        private RalbeLix.GradientPanel gradientPanel1;
        private RalbeLix.ProcessingControl circle0;
        private Label lbl_ID;
        private RalbeLix.DefaultButton btn_takePicture;
        private PictureBox pictureBox0;
        /// <summary>
        /// Double buffering is set both as a property and as a style, and UpdateStyles applies the
        /// style bits. The Disposed handler clears the ready flag under the lock, so nothing treats
        /// the overlay as ready once the control is gone.
        /// </summary>
        public CameraView()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
            UpdateStyles();
            circle0.Enabled = false;
            Disposed += (sender, e) =>
            {
                lock (_ptzHudSync)
                {
                    _ptzHudReady = false;
                }
            };
        }
        /// <summary>
        /// Overlay state is reset under the lock before anything else. The busy indicator runs only
        /// while connecting: the finally block turns it off whether setup succeeds or fails. Any
        /// failure, including an index outside Program.cameras, is shown in a message box instead
        /// of escaping to the caller.
        /// </summary>
        public void Start(int id)
        {
            // A renderer still running from an earlier Start is stopped and disposed first.
            Stop();
            lock (_ptzHudSync)
            {
                _ptzHudReady = false;
                _pan = _zoom = double.NaN;
            }
            _camIdx = id;
            lbl_ID.Text = $"CAMERA {id + 1}";
            m_formClosed = false;
            circle0.Enabled = true;
            // With the reference clear, InitNativeDisplay constructs and initializes a new
            // renderer.
            _displayWall = null;
            _lastAiFrameId = 0;
            try
            {
                InitNativeDisplay(Program.cameras[_camIdx], pictureBox0);
                UpdateHudSize(pictureBox0.ClientSize);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                circle0.Enabled = false;
            }
        }
        public void Stop()
        {
            // The closed flag is set before teardown so that a resize in flight returns early. The
            // renderer is stopped, has its camera removed and is disposed, in that order.
            m_formClosed = true;
            if (_displayWall != null)
            {
                _displayWall.Stop();
                _displayWall.RemoveCamera(_camIdx);
                _displayWall.Dispose();
                _displayWall = null;
            }
        }
        /// <summary>
        /// A blank address returns without creating a renderer, which leaves TakePicture returning
        /// null. The renderer needs a real window handle, so the handle is forced into existence
        /// first.
        /// </summary>
        private void InitNativeDisplay(string url, PictureBox displayBox)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                circle0.Enabled = false;
                return;
            }
            if (!displayBox.IsHandleCreated)
            {
                displayBox.CreateControl();
            }
            if (_displayWall == null)
            {
                _displayWall = new CameraWall.CameraWall();
                // The exception is caught by Start and shown to the operator.
                if (!_displayWall.Initialize(displayBox.Handle))
                {
                    throw new Exception("Cannot initialize native camera renderer.");
                }
                _displayWall.Resize(displayBox.ClientSize.Width, displayBox.ClientSize.Height);
                _displayWall.SetGridLayout(1, 1);
                _displayInited = true;
                // Detaching before attaching keeps exactly one resize subscription, even if this
                // method runs more than once.
                displayBox.Resize -= pictureBox0_Resize;
                displayBox.Resize += pictureBox0_Resize;
            }
            // Removing before adding means a repeat call with the same index replaces the camera
            // instead of registering it twice.
            _displayWall.RemoveCamera(_camIdx);
            _displayWall.AddCamera(_camIdx, url);
            _displayWall.AssignCameraToCell(0, _camIdx);
            _displayWall.ClearCameraRoi(_camIdx);
            _displayWall.Start();
            UpdateHudSize(displayBox.ClientSize);
            _isReading.Set(false);
            circle0.Enabled = false;
            // True only when a renderer exists and has been initialized.
            _ptzHudReady = _displayWall != null && _displayInited;
            WelsaTro.TGMTsound.PlaySoundAsync("comedy_pop_finger_in_mouth_001.mp3");
        }
        /// <summary>
        /// Zero or negative sizes, such as a minimized window, are skipped. The renderer reference
        /// is checked again inside the lock, together with the closed flag.
        /// </summary>
        private void pictureBox0_Resize(object sender, EventArgs e)
        {
            PictureBox picturebox = sender as PictureBox;
            if (_displayWall == null || picturebox == null)
            {
                return;
            }
            int width = picturebox.ClientSize.Width;
            int height = picturebox.ClientSize.Height;
            if (width <= 0 || height <= 0)
            {
                return;
            }
            lock (_ptzHudSync)
            {
                if (_displayWall == null || m_formClosed)
                {
                    return;
                }
                _displayWall.Resize(width, height);
                UpdateHudSize(picturebox.ClientSize);
            }
        }
        /// <summary>
        /// Example: a 1920x1080 source shown in a 960x540 box gives _scaleX = 2.0 and _scaleY =
        /// 2.0.
        /// </summary>
        private void UpdateHudSize(Size size)
        {
            Volatile.Write(ref _hudWidth, size.Width);
            Volatile.Write(ref _hudHeight, size.Height);
            if (!_resolution.IsEmpty && size.Width > 0 && size.Height > 0)
            {
                _scaleX = (float)_resolution.Width / size.Width;
                _scaleY = (float)_resolution.Height / size.Height;
            }
        }
        /// <summary>
        /// The file name is the current local time in the given pattern plus ".jpg", placed in the
        /// "input" folder under the startup path, made when missing. When no frame is available, an
        /// error box appears and nothing is written.
        /// </summary>
        private void btn_takePicture_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            string path = string.Format("{0}\\{1}\\{2}{3}", new object[] { Application.StartupPath, "input", now.ToString("yyyy-MM-dd__HH-mm-ss"), ".jpg" });
            Bitmap bmp = TakePicture();
            if (bmp == null)
            {
                MessageBox.Show("Không đọc được camera", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Saved through a file stream, which takes the backslash path under Mono as well.
            System.IO.Directory.CreateDirectory(Application.StartupPath + "\\input");
            using (bmp) using (var file = System.IO.File.Create(path)) bmp.Save(file, ImageFormat.Jpeg);
            FormMain.GetInstance().PrintSuccess(path, 2000);
        }
        /// <summary>
        /// Returns null when there is no renderer, or when the frame request reports failure.
        /// </summary>
        public Bitmap TakePicture()
        {
            if (_displayWall == null)
            {
                return null;
            }
            ulong taken = 0;
            return _displayWall.TryGetLatestAiFrameBitmap(_camIdx, 0, ref taken, out Bitmap bmp) ? bmp : null;
        }
        private void pictureBox0_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _displayWall is not null)
            {
            }
        }
        /// <summary>
        /// The angle runs clockwise from straight up, because screen y grows downward and so y uses
        /// -cos. Dividing by the cell size turns pixels into a fraction of the cell. Example: 90
        /// degrees, 100 pixels, a cell 1000 wide gives x + 0.1 and y almost unchanged.
        /// </summary>
        private static PointF GetPointByAngle(PointF center, Size cellSize, float angleDegrees, float distancePixels)
        {
            double radians = angleDegrees * Math.PI / 180.0;
            float dx = (float)(Math.Sin(radians) * distancePixels);
            float dy = (float)(-Math.Cos(radians) * distancePixels);
            return new PointF(center.X + (dx / cellSize.Width), center.Y + (dy / cellSize.Height));
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            workerLoading = new BackgroundWorker();
            gradientPanel1 = new RalbeLix.GradientPanel();
            btn_takePicture = new RalbeLix.DefaultButton();
            circle0 = new RalbeLix.ProcessingControl();
            lbl_ID = new Label();
            pictureBox0 = new PictureBox();
            gradientPanel1.SuspendLayout();
            ((ISupportInitialize)pictureBox0).BeginInit();
            SuspendLayout();
            // 
            // gradientPanel1
            // 
            gradientPanel1.BorderColor = Color.DarkGray;
            gradientPanel1.BorderThickness = 1;
            gradientPanel1.Color1 = Color.FromArgb(250, 250, 250);
            gradientPanel1.Color2 = Color.FromArgb(230, 230, 230);
            gradientPanel1.Controls.Add(btn_takePicture);
            gradientPanel1.Controls.Add(circle0);
            gradientPanel1.Controls.Add(lbl_ID);
            gradientPanel1.Dock = DockStyle.Top;
            gradientPanel1.GradientDirection = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            gradientPanel1.Location = new Point(0, 0);
            gradientPanel1.Margin = new Padding(4, 3, 4, 3);
            gradientPanel1.Name = "gradientPanel1";
            gradientPanel1.Padding = new Padding(1);
            gradientPanel1.Size = new Size(316, 35);
            gradientPanel1.TabIndex = 45;
            // 
            // btn_takePicture
            // 
            btn_takePicture.Active1 = Color.FromArgb(222, 222, 222);
            btn_takePicture.Active2 = Color.FromArgb(143, 157, 174);
            btn_takePicture.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btn_takePicture.BackColor = Color.Transparent;
            btn_takePicture.DialogResult = DialogResult.OK;
            btn_takePicture.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
            btn_takePicture.ForeColor = Color.FromArgb(37, 40, 43);
            btn_takePicture.Icon = SmartDoor.Properties.Resources.takepicture_32;
            btn_takePicture.ImageLocation = new Point(0, 0);
            btn_takePicture.ImageSize = new Size(26, 24);
            btn_takePicture.Inactive1 = Color.FromArgb(244, 244, 244);
            btn_takePicture.Inactive2 = Color.FromArgb(157, 169, 181);
            btn_takePicture.Location = new Point(280, 0);
            btn_takePicture.Margin = new Padding(4, 3, 4, 3);
            btn_takePicture.Name = "btn_takePicture";
            btn_takePicture.Radius = 6;
            btn_takePicture.Size = new Size(32, 32);
            btn_takePicture.Stroke = 1;
            btn_takePicture.StrokeColor = Color.FromArgb(162, 170, 177);
            btn_takePicture.TabIndex = 35;
            btn_takePicture.Transparency = false;
            btn_takePicture.Click += btn_takePicture_Click;
            // 
            // circle0
            // 
            circle0.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            circle0.BackColor = Color.Transparent;
            circle0.Enabled = false;
            circle0.IndexColor = Color.FromArgb(17, 141, 198);
            circle0.Interval = 50;
            circle0.Location = new Point(244, 1);
            circle0.Margin = new Padding(4, 3, 4, 3);
            circle0.Name = "circle0";
            circle0.NCircle = 8;
            circle0.Others = Color.LightGray;
            circle0.Radius = 3;
            circle0.Size = new Size(32, 32);
            circle0.TabIndex = 1;
            circle0.Text = "processingControl1";
            // 
            // lbl_ID
            // 
            lbl_ID.AutoSize = true;
            lbl_ID.BackColor = Color.Transparent;
            lbl_ID.Font = new Font("Segoe UI Semibold", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbl_ID.ForeColor = Color.FromArgb(36, 82, 125);
            lbl_ID.Location = new Point(9, 4);
            lbl_ID.Margin = new Padding(4, 0, 4, 0);
            lbl_ID.Name = "lbl_ID";
            lbl_ID.Size = new Size(90, 25);
            lbl_ID.TabIndex = 0;
            lbl_ID.Text = "CAMERA";
            // 
            // pictureBox0
            // 
            pictureBox0.Dock = DockStyle.Fill;
            pictureBox0.Location = new Point(0, 35);
            pictureBox0.Margin = new Padding(4, 3, 4, 3);
            pictureBox0.Name = "pictureBox0";
            pictureBox0.Size = new Size(316, 167);
            pictureBox0.TabIndex = 46;
            pictureBox0.TabStop = false;
            pictureBox0.MouseDown += pictureBox0_MouseDown;
            // 
            // CameraView
            // 
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(pictureBox0);
            Controls.Add(gradientPanel1);
            Margin = new Padding(4, 3, 4, 3);
            Name = "CameraView";
            Size = new Size(316, 202);
            gradientPanel1.ResumeLayout(false);
            gradientPanel1.PerformLayout();
            ((ISupportInitialize)pictureBox0).EndInit();
            ResumeLayout(false);
        }
        /// <summary>
        /// Command is nullable, so "no command" stays distinct from a command whose value is zero.
        /// </summary>
        private class PTZAxisState
        {
            public uint? Command;
            public int Speed;
        }
    }
}
