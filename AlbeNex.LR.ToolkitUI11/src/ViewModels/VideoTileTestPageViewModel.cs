/*
 * Captures a grid of camera snapshots centered on the controller's current pointing position and
 * shows them as images. Start builds a trajectory that visits each tile, pauses, snaps and then
 * returns to the start point. It runs that trajectory through the controller's ScanPathAsync with
 * this object as the snapshot progress sink. Report turns each successful snapshot into an image
 * source on the dispatcher queue and appends it to CapturedImages. IsExecuting and the collection
 * count drive the Start, Stop and Clear availability, and tile spacing is recomputed from the
 * controller's video quality on navigation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.Mv5Video;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Video.Models;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Graphics.Imaging;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class VideoTileTestPageViewModel : ControllerViewModel, INavigationAware, IProgress<SnapshotData> {
	public string GridSizeLimits => "[1,10]";

	/// <summary>
	/// Changing IsExecuting raises change notifications for all three Can properties, so bound
	/// buttons update as a run begins and ends.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(CanStart))]
	[NotifyPropertyChangedFor(nameof(CanStop))]
	[NotifyPropertyChangedFor(nameof(CanClear))]
	private bool _isExecuting = false;

	/// <summary>
	/// Hides the base CanStart so that a running test also blocks Start; OnControllerStateChanged
	/// re-raises it after device state changes.
	/// </summary>
	public new bool CanStart => IsAvailable && !IsExecuting;
	public new bool CanStop => IsExecuting;
	public bool CanClear => !IsExecuting && CapturedImages.Count > 0;
	

	[ObservableProperty]
	private int _numRows = 3;

	[ObservableProperty]
	private int _numColumns = 3;

	/// <summary>
	/// The initializer has no controller, so it uses HD quality; OnNavigatedTo replaces both
	/// spacings once a controller may be known.
	/// </summary>
	[ObservableProperty]
	private double _elSpacing = ComputeSpacingForPanorama(VideoQuality.Hd, null);
	[ObservableProperty]
	private double _azSpacing = ComputeSpacingForPanorama(VideoQuality.Hd, null);

	public ObservableCollection<ImageSource> CapturedImages { get; } = new();

	/// <summary>
	/// CanClear depends on the collection count, which raises no property change of its own, so
	/// every collection change re-raises it here.
	/// </summary>
	public VideoTileTestPageViewModel() {
		CapturedImages.CollectionChanged += (_, _) => {
			OnPropertyChanged(nameof(CanClear));
		};
	}

	[RelayCommand]
	private void Clear() => CapturedImages.Clear();

	[RelayCommand]
	private void Stop() => Controller.Stop();

	[RelayCommand]
	private async Task Start() { 
		try {
			IsExecuting = true;
			await Task.Run(() => DispatcherQueue.TryEnqueue(() => CapturedImages.Clear()));
			// The pose and grid settings are read once, so edits made during the run do not change
			// the trajectory being built.
			double az = CurrentAzimuth;
			double el = CurrentElevation;
			double rng = CurrentRange;
			int rows = NumRows;
			int cols = NumColumns;
			double elSpacing = ElSpacing;
			double azSpacing = AzSpacing;
			var builder = new TrajectoryRequestBuilder()
				.SetSnapshotSettings(raw: false, cropFactor: 1.0f, imageFormat: SnapshotImageFormat.Rgb);
			for (int row = 0; row < rows; row++) {
				for (int col = 0; col < cols; col++) {
					// The grid is centered on the start pose. With 3 rows the offsets are +1, 0
					// and -1 spacings, so row 0 is highest. With 2 columns the offsets are -0.5
					// and +0.5 spacings.
					double targetEl = el + ((rows - 1) / 2.0 - row) * elSpacing;
					double targetAz = az + (col - (cols - 1) / 2.0) * azSpacing;
					builder.MoveTo(targetAz, targetEl, rng); // Move to tile
					builder.Pause(TimeSpan.FromMilliseconds(250)); // Let the camera settle
					builder.TakeSnapshot(); // Capture image
				}
			}
			builder.MoveTo(az, el, rng); // Return to original position
			var trajectory = builder.ToTrajectoryRequest();
			string csvPath = PathHelper.LrLogFileName(
				"LastVideoTileTest", ".csv", PathHelper.LrFilePath.Documents, Controller.HostName);
			await Task.Run(async () => {
				// The writer may be null when the log cannot be opened; await using accepts null,
				// so the scan still runs without a log.
				await using StreamWriter? rawLog = DiagnosticFileIO.TryOpenTextWriter(
					csvPath, "write Video Tile Test diagnostic log");
				// Passing this as SnapshotProgress makes the scan call Report for each snapshot.
				await Controller.ScanPathAsync(trajectory, null, new ScanPathAsyncOptions {
					SnapshotProgress = this,
					RawLog = rawLog,
					OmitMoveSegments = true,
					OmitTravelSegments = true,
				});
			});
		} catch (Exception ex) {
			ExceptionHelper.Log(ex, "Error executing video tile test");
		} finally { 
			IsExecuting = false;
		}
	}

	/// <summary>
	/// Images must be created and added on the UI thread, so work is queued there. If
	/// DispatcherQueue is null, the snapshot is dropped.
	/// </summary>
	public void Report(SnapshotData data) {
		this.DispatcherQueue?.TryEnqueue(DispatcherQueuePriority.Normal, async () => {
			try {
				var source = await CreateImageSourceAsync(data);
				if (source != null)
					CapturedImages.Add(source);
			} catch (Exception ex) {
				ExceptionHelper.Log(ex, "Error creating image from snapshot data");
			}
		});
	}

	private static async Task<ImageSource?> CreateImageSourceAsync(SnapshotData data) {
		// Returning null makes Report skip failed or empty snapshots.
		if (!data.Success || data.ImageData.IsEmpty) {
			return null;
		}
		byte[] imageBytes = data.ImageData.ToByteArray();
		if (data.ImageFormat == SnapshotImageFormat.Jpg) {
			var jpegImage = new BitmapImage();
			using var stream = new MemoryStream(imageBytes);
			await jpegImage.SetSourceAsync(stream.AsRandomAccessStream());
			return jpegImage;
		} else {
			int width = (int)data.Width;
			int height = (int)data.Height;
			int stride = (int)data.Stride;
			// The source rows are stride bytes apart with 3 bytes per pixel, while the destination
			// is packed at 4 bytes per pixel. For x=2, y=1 and stride 16, the source index is 22
			// and the destination index is 24.
			byte[] rgbaData = new byte[width * height * 4];
			// Convert RGB24 to RGBA32
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					int sourceIndex = y * stride + x * 3;
					int destIndex = (y * width + x) * 4;

					// Bgr data is copied as is; any other raw format has its first and third bytes
					// swapped to match Bgra8.
					if (data.ImageFormat == AlbeNex.LR.Grpc.SnapshotImageFormat.Bgr) { 
						rgbaData[destIndex + 0] = imageBytes[sourceIndex + 0];     // B ? B
						rgbaData[destIndex + 1] = imageBytes[sourceIndex + 1];     // G ? G
						rgbaData[destIndex + 2] = imageBytes[sourceIndex + 2];     // R ? R
					} else {
						rgbaData[destIndex + 0] = imageBytes[sourceIndex + 2];     // B ? R
						rgbaData[destIndex + 1] = imageBytes[sourceIndex + 1];     // G ? G
						rgbaData[destIndex + 2] = imageBytes[sourceIndex + 0];     // R ? B
					}
					rgbaData[destIndex + 3] = 255;                                   // A ? 255 (opaque)
				}
			}
			// Alpha is always 255, so the premultiplied mode leaves the color values unchanged.
			var softwareBitmap = SoftwareBitmap.CreateCopyFromBuffer(rgbaData.AsBuffer(), BitmapPixelFormat.Bgra8, width, height, BitmapAlphaMode.Premultiplied);
			var bitmapSource = new SoftwareBitmapSource();
			await bitmapSource.SetBitmapAsync(softwareBitmap);
			return bitmapSource;
		}
	}

	public void OnNavigatedTo(object parameter) {
		OnActivated();
		// Falls back to HD quality when there is no controller.
		double spacing = ComputeSpacingForPanorama(Controller?.VideoQuality ?? VideoQuality.Hd, Controller);
		ElSpacing = spacing;
		AzSpacing = spacing;
	}

	public void OnNavigatedFrom() => OnDeactivated();

	protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState) {
		base.OnControllerStateChanged(oldState, newState);
		OnPropertyChanged(nameof(CanStart));
	}

	/// <summary>
	/// Estimates the angular spacing between adjacent panorama stops so that the given
	/// fraction (45% by default) of each tile overlaps its horizontal and vertical neighbors.
	/// </summary>
	/// <param name="quality">
	/// The video quality captured by each snapshot. <c>kVQ_Snapshot</c> is treated as a
	/// 3120-pixel tile; anything else is treated as a 1080-pixel Preview tile.
	/// </param>
	/// <param name="controller">
	/// The controller whose camera calibration provides the radians-per-pixel
	/// value used for the conversion; may be <see langword="null"/>.
	/// </param>
	private static double ComputeSpacingForPanorama(VideoQuality quality,
			Comm11.Controller? controller, double overlap = 0.45) { 
		// Fourk uses a 3120-pixel span and any other quality uses 1080, each divided by the square
		// root of two. With the default overlap of 0.45, the spacing is 55% of the angle that span
		// covers.
		double pixelSpan = quality == VideoQuality.Fourk
			? 3120.0 / Math.Sqrt(2)
			: 1080.0 / Math.Sqrt(2);
		double fullSpan = pixelSpan * VideoClickSteeringCalibration.GetRadiansPerPixel(quality, controller);
		return  fullSpan * (1.0 - overlap);
	}
}
