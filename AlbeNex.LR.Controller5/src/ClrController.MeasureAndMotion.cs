/*
 * Builds measurement, motion-parameter and stop requests as typed transactions and sends them to
 * the device through the session `_sess`, returning either the session's SendTxn result or a
 * ClrError cast to int. Each overload without a lock argument forwards null, which lets
 * PreconditionCheck decide which lock the request runs under. Before building a transaction,
 * nearly every sending method calls PreconditionCheck, which under `syncObject` confirms the
 * connection and reconciles the caller's lock with the lock manager's current lock. If no lock is
 * held, it takes an implicit one without waiting. Stop and StopAll check only the connection, and
 * the obsolete methods return ClrFunctionNotAvail without contacting the device.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using static AlbeNex.LR.Comm.LRLock;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller5.Actions;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Controller.ConfigChecker;
using AlbeNex.LR.Controller5.ConfigChecker;

namespace AlbeNex.LR.Controller5
{
	/// <summary>
	/// The .NET 4 implementation of IClrController.
	/// </summary>
	internal partial class ClrController : IClrController, IClrControllerInternal
	{
		/// <summary>
		/// Shared by every entry point; each call tests IsInfoEnabled first, so the argument list
		/// is only formatted when info logging is on.
		/// </summary>
		private static readonly ILog callLog = LogManager.GetLogger("CallLog.ClrController.1");

		/// <summary>
		/// Has no lock-free overload; a caller wanting the implicit-lock path passes null, which
		/// PreconditionCheck treats like the parameterless overloads elsewhere.
		/// </summary>
		public int MeasureReferenceArm(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureReferenceArm");
			}

			// When the check fails, no transaction is built and the ClrError is returned cast to
			// int, so callers compare the result against ClrError values.
			ClrError error = PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			AlbeNex.LR.Comm5.TxnClrMeasure transaction = 
				new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MeasurePt);
			// Init runs before TargetType and Compensation are assigned, so those two assignments
			// are the last writes before sending.
			transaction.Init();
			transaction.TargetType = TargetType.ReferenceArm;
			// Compensations are read from the session preferences at call time, so a preference
			// change applies to later requests only.
			transaction.Compensation = _sess.Prefs.Compensations;
			return _sess.SendTxn(transaction);
		}

		public int MeasureStare()
		{
			// Null means no explicit lock: PreconditionCheck adopts a held group lock or acquires
			// an implicit one.
			return this.MeasureStare(null);
		}

		public int MeasureStare(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureStare");
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			// Same sequence as MeasureReferenceArm; only the target type differs.
			AlbeNex.LR.Comm5.TxnClrMeasure transaction = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MeasurePt);
			transaction.Init();
			transaction.TargetType = TargetType.Stare;
			transaction.Compensation = _sess.Prefs.Compensations;
			return _sess.SendTxn(transaction);
		}

		public int MeasureEdge(double rRadius, double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2)
		{
			return this.MeasureEdge(rRadius, rRange, rAz, rEl, rRange2, rAz2, rEl2, null);
		}

		public int MeasureEdge(double rRadius, double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureEdge {0} {1} {2} {3} {4} {5} {6}", rRadius, rRange, rAz, rEl, rRange2, rAz2, rEl2);
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			// Uses the constructor that takes the target type directly and does not call Init; the
			// request carries a radius plus two range/azimuth/elevation points.
			AlbeNex.LR.Comm5.TxnClrMeasure transaction = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MeasureFeature, TargetType.Edge);
			transaction.Radius = rRadius;
			transaction.Range1 = rRange;
			transaction.Az1= rAz;
			transaction.El1 = rEl;
			transaction.Range2 = rRange2;
			transaction.Az2 = rAz2;
			transaction.El2 = rEl2;
			transaction.Compensation = this._sess.Prefs.Compensations;
			return this._sess.SendTxn(transaction);
		}

		public int MeasureEdgeSearch(double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, double rTolerance, double rClearanceZone, int nStacking, int nMaxIter)
		{
			return this.MeasureEdgeSearch(rRange, rAz, rEl, rRange2, rAz2, rEl2, rTolerance, rClearanceZone, nStacking, nMaxIter, null);
		}

		public int MeasureEdgeSearch(double rRange, double rAz, double rEl, double rRange2, double rAz2, double rEl2, double rTolerance, double rClearanceZone, int nStacking, int nMaxIter, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureEdgeSearch {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", rRange, rAz, rEl, rRange2, rAz2, rEl2, rTolerance, rClearanceZone, nStacking, nMaxIter);
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			// The target type is a bitwise OR, so the User bit is set together with EdgeSearch;
			// this transaction class also carries the search settings assigned below.
			AlbeNex.LR.Comm5.TxnClrMeasureUser transaction = new AlbeNex.LR.Comm5.TxnClrMeasureUser(ClrCode.MeasureFeature, TargetType.EdgeSearch | TargetType.User);
			transaction.Range1 = rRange;
			transaction.Az1= rAz;
			transaction.El1 = rEl;
			transaction.Range2 = rRange2;
			transaction.Az2 = rAz2;
			transaction.El2 = rEl2;
			transaction.Compensation = this._sess.Prefs.Compensations;
			transaction.Tolerance = rTolerance;
			// The clearance-zone argument is sent as the search radius.
			transaction.SearchRadius = rClearanceZone;
			transaction.Stacking = nStacking;
			transaction.MaxIter = nMaxIter;

			return this._sess.SendTxn(transaction);
		}

		[Obsolete("This method is no longer supported")]
		public int MeasureHole(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rTolerance, int nScanlines, double rClearanceZone, int nStacking)
		{
			return this.MeasureHole(rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rTolerance, nScanlines, rClearanceZone, nStacking, null);
		}

		[Obsolete("This method is no longer supported")]
		public int MeasureHole(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rTolerance, int nScanlines, double rClearanceZone, int nStacking, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureHole {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rTolerance, nScanlines, rClearanceZone, nStacking);
			}

			// Logs its arguments and then returns ClrFunctionNotAvail without checking the
			// connection or lock.
			return (int) ClrError.ClrFunctionNotAvail;
		}

		public int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts)
		{
			return this.MeasurePVI(rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts, null);
		}

		public int MeasurePVI(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasurePVI {0} {1} {2} {3} {4} {5} {6} {7} {8}", rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts);
			}

			// The routing is recorded before the shared helper runs its precondition check, so it
			// changes even when the request is then refused.
			this._pviRouting = PVIRouting.PVI;

			return this.MeasurePVIHelper(rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts, lockLR);
		}

		/// <summary>
		/// Shared by MeasurePVI, MeasureSVIntersection and MeasureSurfacePointEnhanced. All three
		/// send the same PatternMetrology|User transaction and differ only in the `_pviRouting`
		/// value their caller stored beforehand.
		/// </summary>
		private int MeasurePVIHelper(double rR, double rAz, double rEl, double rR1, double rAz1, double rEl1, double rBoxDimension, int nStacking, int nNumScanPts, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasurePVIHelper {0} {1} {2} {3} {4} {5} {6} {7} {8}", rR, rAz, rEl, rR1, rAz1, rEl1, rBoxDimension, nStacking, nNumScanPts);
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			AlbeNex.LR.Comm5.TxnClrMeasurePatternMetrology transaction = new AlbeNex.LR.Comm5.TxnClrMeasurePatternMetrology(
				ClrCode.MeasureFeature, TargetType.PatternMetrology | TargetType.User);
			transaction.Range1 = rR;
			transaction.Az1= rAz;
			transaction.El1 = rEl;
			transaction.Range2 = rR1;
			transaction.Az2 = rAz1;
			transaction.El2 = rEl1;
			transaction.Compensation = this._sess.Prefs.Compensations;
			// The box dimension becomes the short segment length, and the scan-point count becomes
			// the points per segment.
			transaction.ShortSegmentLength = rBoxDimension;
			transaction.Stacking = nStacking;
			transaction.PointsPerSegment = nNumScanPts;

			return this._sess.SendTxn(transaction);
		}

		public int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints)
		{
			return this.MeasureSurfacePointEnhanced(rRange, rAz, rEl, rBoxDimension, nStacking, nNumPoints, null);
		}

		public int MeasureSurfacePointEnhanced(double rRange, double rAz, double rEl, double rBoxDimension, int nStacking, int nNumPoints, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureSurfacePointEnhanced {0} {1} {2} {3} {4} {5}", rRange, rAz, rEl, rBoxDimension, nStacking, nNumPoints);
			}

			this._pviRouting = PVIRouting.SurfacePointEnhanced;

			// The single point is passed as both the first and second point. For example, (1000,
			// 0.5, 0.1) gives Range1 = Range2 = 1000, Az1 = Az2 = 0.5 and El1 = El2 = 0.1.
			return this.MeasurePVIHelper(rRange, rAz, rEl, rRange, rAz, rEl, rBoxDimension, nStacking, nNumPoints, lockLR);
		}

		public int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints)
		{
			return this.MeasureSVIntersection(rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rBoxDimension, nStacking, nNumPoints, null);
		}

		public int MeasureSVIntersection(double rRange1, double rAz1, double rEl1, double rRange2, double rAz2, double rEl2, double rBoxDimension, int nStacking, int nNumPoints, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureSVIntersection {0} {1} {2} {3} {4} {5} {6} {7} {8}", rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rBoxDimension, nStacking, nNumPoints);
			}

			this._pviRouting = PVIRouting.SVI;
		
			// Passes two distinct points, unlike the surface-point variant.
			return this.MeasurePVIHelper(rRange1, rAz1, rEl1, rRange2, rAz2, rEl2, rBoxDimension, nStacking, nNumPoints, lockLR);
		}

		public int MeasureRetroReflector(double rRadius, bool bIsSpherical)
		{
			return this.MeasureRetroReflector(rRadius, bIsSpherical, null);
		}

		public int MeasureRetroReflector(double rRadius, bool bIsSpherical, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureRetroReflector {0} {1}", rRadius, bIsSpherical.ToString());
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			// Uses the parameterless constructor; only radius, compensation and the spherical flag
			// are set.
			AlbeNex.LR.Comm5.TxnClrMeasureRetroReflector transaction = new AlbeNex.LR.Comm5.TxnClrMeasureRetroReflector();
			transaction.Radius = rRadius;
			transaction.Compensation = this._sess.Prefs.Compensations;
			transaction.IsSpherical = bIsSpherical;
			return this._sess.SendTxn(transaction);
		}

		public int MeasureSurface()
		{
			return this.MeasureSurface(null);
		}

		public int MeasureSurface(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureSurface");
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			AlbeNex.LR.Comm5.TxnClrMeasure transaction = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MeasurePt);
			transaction.Init();
			transaction.TargetType = TargetType.Surface;
			transaction.Compensation = this._sess.Prefs.Compensations;
			return this._sess.SendTxn(transaction);
		}	
		
		public int MeasureSurfaceFindFocus()
		{
			return this.MeasureSurfaceFindFocus(null);
		}

		public int MeasureSurfaceFindFocus(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureSurfaceFindFocus");
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			AlbeNex.LR.Comm5.TxnClrMeasure transaction = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MeasurePt);
			transaction.Init();
			// Identical to MeasureSurface apart from the SurfaceFindFocus target type.
			transaction.TargetType = TargetType.SurfaceFindFocus;
			transaction.Compensation = this._sess.Prefs.Compensations;
			return this._sess.SendTxn(transaction);
		}

		public int MeasureSurfaceEx(TargetType targType)
		{
			return this.MeasureSurfaceEx(targType, null);
		}

		public int MeasureSurfaceEx(TargetType targType, ILRLock lockLR)
		{	
    
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MeasureSurfaceEx {0}", targType.ToString());
			}

			// Only these three values are accepted, and the test runs before any connection or
			// lock check. Array.IndexOf compares exact enum values, so Stare, or Surface combined
			// with extra flag bits, returns ClrServerClrInvalidParam.
			TargetType[] surfaceTypes = {TargetType.Surface, TargetType.SurfacePointEnhanced, TargetType.SurfaceFindFocus};
			if (Array.IndexOf(surfaceTypes, targType) < 0)
			{
				return (int)ClrError.ClrServerClrInvalidParam;
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			AlbeNex.LR.Comm5.TxnClrMeasure transaction = new AlbeNex.LR.Comm5.TxnClrMeasure(ClrCode.MeasurePt);
			transaction.Init();
			// The validated caller value is sent as-is, so this method covers MeasureSurface and
			// MeasureSurfaceFindFocus as well.
			transaction.TargetType = targType;
			transaction.Compensation = this._sess.Prefs.Compensations;
			return this._sess.SendTxn(transaction);
		}

		[Obsolete("This method is no longer supported")]
		public int MeasureSectionCut(ITxnClrSectionCut sectCut)
		{
			return this.MeasureSectionCut(sectCut, null);
		}

		[Obsolete("This method is no longer supported")]
		public int MeasureSectionCut(ITxnClrSectionCut sectCut, ILRLock lockLR)
		{
			// Returns at once without logging, connection check or lock handling; the obsolete
			// methods below behave the same way.
			return (int) ClrError.ClrFunctionNotAvail;
		}

		[Obsolete("This method is no longer supported")]
		public int MeasureUserPatternMetrology(AlbeNex.LR.MathLib.AzElRange[] pts, int nStacking, int nPointsPerSegment, double rShortSegmentLength)
		{
			return this.MeasureUserPatternMetrology(pts, nStacking, nPointsPerSegment, rShortSegmentLength, null);
		}

		[Obsolete("This method is no longer supported")]
		public int MeasureUserPatternMetrology(AlbeNex.LR.MathLib.AzElRange[] pts, int nStacking, int nPointsPerSegment, double rShortSegmentLength, ILRLock lockLR)
		{
			return (int) ClrError.ClrFunctionNotAvail;
		}

		[Obsolete("This method is no longer supported")]
		public int TrackTape(AlbeNex.LR.MathLib.AzElRange aerOffTape, AlbeNex.LR.MathLib.AzElRange aerOnTape, AlbeNex.LR.MathLib.AzElRange aerStart, AlbeNex.LR.MathLib.AzElRange aerEnd, double rTolerance, int nStacking, double rTapeWidth, double rTapeThickness, double rMaxSpacing, double rMinSpacing, double rMaxChordHeight, int nNumBsplinePoint, double rMinIntersectionAngle)
		{
			return this.TrackTape(aerOffTape, aerOnTape, aerStart, aerEnd, rTolerance, nStacking, rTapeWidth, rTapeThickness, rMaxSpacing, rMinSpacing, rMaxChordHeight, nNumBsplinePoint, rMinIntersectionAngle, null);
		}

		[Obsolete("This method is no longer supported")]
		public int TrackTape(AlbeNex.LR.MathLib.AzElRange aerOffTape, AlbeNex.LR.MathLib.AzElRange aerOnTape, AlbeNex.LR.MathLib.AzElRange aerStart, AlbeNex.LR.MathLib.AzElRange aerEnd, double rTolerance, int nStacking, double rTapeWidth, double rTapeThickness, double rMaxSpacing, double rMinSpacing, double rMaxChordHeight, int nNumBsplinePoint, double rMinIntersectionAngle, ILRLock lockLR)
		{
			return (int) ClrError.ClrFunctionNotAvail;
		}

		public int Stop(int nStopTID)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.Stop {0}", nStopTID);
			}

			// Only the connection is tested; no lock is checked or taken, so a stop can be sent
			// while another caller holds the lock.
			if (!_sess.Connection.Connected)
			{
				return (int) ClrError.ClrServerNotConnected;
			}
			else
			{
				// Both Stop and StopAll issue the same session ForceStop and return its result.
				return this._sess.ForceStop();
			}
		}

		public int StopAll()
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.StopAll");
			}

			if (!_sess.Connection.Connected)
			{
				return (int) ClrError.ClrServerNotConnected;
			}
			else
			{
				return this._sess.ForceStop();
			}
		}

		/// <summary>
		///		Abstraction to encapsulate a lot of common code for send transaction to Clr.
		/// </summary>
		/// <param name="code">Clr code associated with the transaction.</param>
		/// <param name="lockLR">Reference to an object for synchronization with other threads.</param>
		/// <returns>>= 0 if call successful, otherwise ClrError.</returns>
		private int GenericTransaction(ClrCode code, ILRLock lockLR)
		{
			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int) error;
			}

			// Carries only the code, with no payload; used by MotionParamToCfg and
			// GetMotionControlVersion.
			AlbeNex.LR.Comm5.TxnUnknown transaction = new AlbeNex.LR.Comm5.TxnUnknown(code);
			return this._sess.SendTxn(transaction);
		}

		/// <summary>
		///		Checks for a number of common error conditions that can prevent 
		///		proper subsequent execution of a client to Clr call.
		/// </summary>
		/// <param name="lockLR">Lock associated with the call.</param>
		/// <returns>>= 0 if call successful, otherwise ClrError.</returns>
		private ClrError PreconditionCheck(ILRLock lockLR)
		{
			// The connection test, the lock comparison and the implicit acquisition all run inside
			// one lock on `syncObject`, so concurrent calls to this method cannot interleave
			// between reading the current lock and acquiring a new one.
			lock (this.syncObject)
			{
				if (!_sess.Connection.Connected)
				{
					return ClrError.ClrServerNotConnected;
				}

				// Requires the session's lock manager to implement ILockManagerInternal, because
				// CurrentLock and AcquireLock are used through that interface.
				ILockManagerInternal lockMgr = this.LockManager as ILockManagerInternal;
				ILRLockInternal currLock = lockMgr.CurrentLock;
				//
				// Check for error condition #1
				// Acquired Lock Invalid
				//
				// Error if no lock is given while a lock without a group association is held
				// Error if acquired lock state does not match current lock state

				//
				if (lockLR == null)
				{
					// If the caller gave no lock and someone holds a lock outside a group, the
					// device is busy. A group lock, or no lock at all, is adopted instead.
					if (currLock != null && !currLock.IsInGroup)
					{
						return ClrError.ClrServerClrDeviceBusy;
					}
					else
					{
						// After adopting a group lock, lockLR is non-null, so the implicit
						// acquisition below is skipped and the request runs under that group lock.
						lockLR = currLock;
					}
				}
				else if (lockLR != currLock)
				{
					// An explicit lock passes only if it is the manager's current lock, compared
					// by reference; a stale or foreign lock returns ClrServerClrDeviceBusy.
					return ClrError.ClrServerClrDeviceBusy;
				}

				// Check for error condition #2 
				// No Lock (implies implicit lock request)
				// Error if no lock obtained from an implicit request
				//
				if (lockLR == null)
				{
					// Reached only when no lock exists at all. A zero timeout makes the attempt
					// fail immediately rather than wait, and the acquired Stop-type lock is not
					// kept by this method.
					if (lockMgr.AcquireLock(TimeSpan.FromSeconds(0), LRLockType.Stop) == null)
					{
						return ClrError.ClrServerClrDeviceBusy;
					}
				}

                // Success means connected and one of three cases: the caller's lock is current, a
                // group lock was adopted, or an implicit lock was obtained.
                return ClrError.ClrServerClrOk;
            }
		}

		/// <summary>
		/// Get a ISynchronousCallWrapper interface for the ClrController object.
		/// </summary>        
		public ISynchronousCallWrapper SynchronousCallWrapper
		{
			get
			{
				// The wrapper is created on first read and the same instance is returned
				// afterwards.
				if (_blockingCallWrapper == null)
				{
					_blockingCallWrapper = new SynchronousCallWrapper(this);
				}
				return _blockingCallWrapper;
			}
		}

		public int MotionParamToCfg()
		{
			return this.MotionParamToCfg(null);
		}

		public int MotionParamToCfg(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MotionParamToCfg");
			}

			// GenericTransaction performs the precondition check, so no separate check is needed
			// here.
			return this.GenericTransaction(ClrCode.MotionParamToCfg, lockLR);
		}

		public int CfgToMotionParam()
		{
			return this.CfgToMotionParam(null);
		}

		public int CfgToMotionParam(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.CfgToMotionParam");
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			// CfgToMotionParam and CommitToMotionParam send the same transaction type and differ
			// only in this flag: false here, true in CommitToMotionParam.
			AlbeNex.LR.Comm5.TxnClrMotionControlParameter transaction = 
				new AlbeNex.LR.Comm5.TxnClrMotionControlParameter(false);
			return this._sess.SendTxn(transaction);
		}

		public int CommitToMotionParam()
		{
			return this.CommitToMotionParam(null);
		}

		public int CommitToMotionParam(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.CommitToMotionParam");
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			AlbeNex.LR.Comm5.TxnClrMotionControlParameter transaction = 
				new AlbeNex.LR.Comm5.TxnClrMotionControlParameter(true);
			return this._sess.SendTxn(transaction);
		}

		public int MotionDataCollection(AxisType axis, double step, double speed, int time)
		{
			return this.MotionDataCollection(axis, step, speed, time, null);
		}

		public int MotionDataCollection(AxisType axis, double step, double speed, int time, ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.MotionDataCollection {0} {1} {2} {3}", axis, step, speed, time);
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			AlbeNex.LR.Comm5.TxnClrMotionData transaction = 
				new AlbeNex.LR.Comm5.TxnClrMotionData();
			// The caller's axis is translated before sending: Az is sent as El, Az2 as Az, and El
			// as Az2. For example, a request for AxisType.Az reaches the device as AxisType.El.
			// Any other value leaves Axis as the constructor set it.
			switch (axis)
			{
				// Do not change number number to enum mapping
				case AxisType.Az:
					transaction.Axis = AxisType.El;
					break;

				case AxisType.Az2:
					transaction.Axis = AxisType.Az;
					break;

				case AxisType.El:
					transaction.Axis = AxisType.Az2;
					break;
			}

			transaction.Step = step;
			transaction.Speed = speed;
			transaction.Time = time;
			return this._sess.SendTxn(transaction);
		}

		public int GetMotionDataFile(string file)
		{
			return this.GetMotionDataFile(file, null);
		}

		public int GetMotionDataFile(string file, ILRLock lockLR)
		{
			// The length limit is checked before logging and before the precondition check.
			// "MOTION01.DAT" (12 characters) passes, while "MOTIONDATA1.DAT" (15) returns
			// ClrServerClrFileNameTooLong. The file name must be non-null because Length is read
			// directly.
			if (file.Length > 12)
			{
				return (int)ClrError.ClrServerClrFileNameTooLong;
			}

			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.GetMotionDataFile {0}", file);
			}

			ClrError error = this.PreconditionCheck(lockLR);
			if (error != ClrError.ClrServerClrOk)
			{
				return (int)error;
			}

			AlbeNex.LR.Comm5.TxnClrMotionFile transaction = new AlbeNex.LR.Comm5.TxnClrMotionFile();
			transaction.FileName = file;
			return this._sess.SendTxn(transaction);
		}

		public int GetMotionControlVersion()
		{
			return this.GetMotionControlVersion(null);
		}

		public int GetMotionControlVersion(ILRLock lockLR)
		{
			if (callLog.IsInfoEnabled)
			{
				callLog.InfoFormat("ClrController.GetMotionControlVersion");
			}

			// Sends the version query as a code-only transaction; the returned int is the SendTxn
			// result.
			return this.GenericTransaction(ClrCode.MotionParamGetVersion, lockLR);
		}

		/// <summary>
		/// Get the IActionFactory associated with this Controller.  This factory is used to create Actions
		/// rather than invoke directly the methods of the Controller.
		/// </summary>
		public IActionFactory ActionFactory
		{
			get 
			{
				return this._actionFactory;
			}
		}

		/// <summary>
		/// Create a new CalDriveFile object
		/// </summary>
		/// <returns>ICalDriveFile</returns>
		public AlbeNex.LR.Core.ICalDriveFile NewCalDriveFile()
		{
			// A new, independent instance is returned on every call.
			return new CalDriveFile();
		}

		/// <summary>
		/// Gets the configuration checker object for the controller.
		/// </summary>
		public IConfigChecker ConfigChecker()
		{
			// Each call builds a new checker bound to this controller.
			return new AlbeNex.LR.Controller5.ConfigChecker.ConfigCheckerAPI(this);
		}


		/// <summary>
		/// Trigger a GeneralNotification event callback with the specified level and message
		/// </summary>
		/// <param name="level"></param>
		/// <param name="message"></param>
		public void FireGeneralNotification(GeneralNotificationLevel level, string message)
		{
			// With no subscribers, nothing happens; otherwise handlers run synchronously on the
			// calling thread with this controller as the sender.
			if (this._generalNotification != null)
			{
				this._generalNotification.Invoke(this, new GeneralNotificationArgs(level, message));
			}
		}

		public ILockManager LockManager
		{
			get 
			{
				// Comes from the session, so PreconditionCheck and external callers use the same
				// lock manager.
				return _sess.LockManager;
			}
		}

		/// <summary>
		/// Records which public entry point last routed a request through MeasurePVIHelper.
		/// </summary>
		private enum PVIRouting
		{
			PVI,
			SVI,
			SurfacePointEnhanced
		};
	}
}
