/*
 * Wraps a native view through a raw IView pointer and native picking and camera-modified callback
 * proxies, and exposes the view's picking, mouse and camera notifications as .NET events. Each
 * event keeps its subscribers in a private delegate field managed by explicit add/remove
 * accessors, and a matching public raise_ method invokes them. The simulated mouse controls nudge
 * the camera by reading the Matrix property, changing one component by a fixed step and writing
 * the result back. Disposing with disposing true tears down the native view through DestroyView.
 */
using System;

using System.Drawing;
using System.Runtime.InteropServices;
using ____ATL_Surface_Wrapper____;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
	internal partial class MView : IMView3D, IMPickingCallback, IMUserHasModifiedCameraCallback, IDisposable
	{
		/// <summary>
		/// Identity of the wrapped native view: IsSameAs compares this pointer and get() hands it
		/// out unchanged.
		/// </summary>
		unsafe private FENRATRA.Talnedor.Interfaces.IView* m_Proxy;
		unsafe private ____ATL_Surface_Wrapper____.PickingCallback* m_PickingCallbackProxy;
		unsafe private ____ATL_Surface_Wrapper____.UserHasModifiedCameraCallback* m_UserHasModifiedCameraCallbackProxy;

		/// <summary>
		/// Subscriber lists for the events below. Each stays null while nobody is subscribed, which
		/// is why every raise_ method checks for null first.
		/// </summary>
		private ViewPickEventHandler m_eventViewPick;
		private ViewUnPickEventHandler m_eventViewUnPick;
		private ViewPressEventHandler m_eventViewPress;
		private ViewReleaseEventHandler m_eventViewRelease;
		private ViewDragEventHandler m_eventViewDrag;
		private UserHasModifiedCameraHandler m_eventUserHasModifiedCamera;

		private IRenderer m_renderer;
		/// <summary>
		/// Step sizes for the simulated mouse controls: m_step for translations, m_stepZoom for
		/// distance changes and m_stepRotation for rotations.
		/// </summary>
		private int m_step;
		private int m_stepZoom;
		private double m_stepRotation;
		private Color m_backgroundColor;
		private bool m_animated;

		/// <summary>
		/// Always reports true; there is no setter and no field behind it.
		/// </summary>
		public virtual bool BackgroundPickingEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		#region IMView3D Members

		public virtual bool Animated
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_animated;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_animated = value;
			}
		}

		#endregion

		#region IMView3D Events

		/// <summary>
		/// Use UserHasModifiedCameraHandler.
		/// </summary>
		public virtual event UserHasModifiedCameraHandler OnUserHasModifiedCamera
		{
			add
			{
				// Delegate.Combine appends the handler to the invocation list, so adding the same
				// handler twice makes it run twice. Delegate.Remove drops its last occurrence and
				// leaves the field null once the list is empty.
				this.m_eventUserHasModifiedCamera = (UserHasModifiedCameraHandler)Delegate.Combine((Delegate)this.m_eventUserHasModifiedCamera, (Delegate)value);
			}
			remove
			{
				this.m_eventUserHasModifiedCamera = (UserHasModifiedCameraHandler)Delegate.Remove((Delegate)this.m_eventUserHasModifiedCamera, (Delegate)value);
			}
		}

		public virtual void raise_OnUserHasModifiedCamera()
		{
			// The field is copied to a local first, so a handler removed on another thread after
			// the null check cannot leave a null delegate to be invoked.
			UserHasModifiedCameraHandler handler = this.m_eventUserHasModifiedCamera;
			if (handler != null)
			{
				handler();
			}
		}

		/// <summary>
		/// Identifies the 3D object that was picked with the pointing device. 
		/// Contains identifiers that can be used with the IView object's Pick method.
		/// Use ViewPickEventHandler.
		/// </summary>
		public virtual event ViewPickEventHandler OnViewPick
		{
			add
			{
				this.m_eventViewPick = (ViewPickEventHandler)Delegate.Combine((Delegate)this.m_eventViewPick, (Delegate)value);
			}
			remove
			{
				this.m_eventViewPick = (ViewPickEventHandler)Delegate.Remove((Delegate)this.m_eventViewPick, (Delegate)value);
			}
		}

		public virtual void raise_OnViewPick(String displayName, String typeName, Int32 x, Int32 y)
		{
			ViewPickEventHandler handler = this.m_eventViewPick;
			if (handler != null)
			{
				handler(displayName, typeName, x, y);
			}
		}

		/// <summary>
		/// Provides the shape name of the object that was picked with the pointing device. 
		/// Use ViewUnPickEventHandler.
		/// </summary>
		public virtual event ViewUnPickEventHandler OnViewUnPick
		{
			add
			{
				this.m_eventViewUnPick = (ViewUnPickEventHandler)Delegate.Combine((Delegate)this.m_eventViewUnPick, (Delegate)value);
			}
			remove
			{
				this.m_eventViewUnPick = (ViewUnPickEventHandler)Delegate.Remove((Delegate)this.m_eventViewUnPick, (Delegate)value);
			}
		}

		public virtual void raise_OnViewUnPick(String displayName, String typeName)
		{
			ViewUnPickEventHandler handler = this.m_eventViewUnPick;
			if (handler != null)
			{
				handler(displayName, typeName);
			}
		}

		/// <summary>
		/// Notifies the container that the mouse button has been pressed in a 3D window. 
		/// Use ViewPressEventHandler.
		/// </summary>
		/// <param name="button">specifies whether the left or right mouse button was pressed.</param>
		public virtual event ViewPressEventHandler OnViewPress
		{
			add
			{
				this.m_eventViewPress = (ViewPressEventHandler)Delegate.Combine((Delegate)this.m_eventViewPress, (Delegate)value);
			}
			remove
			{
				this.m_eventViewPress = (ViewPressEventHandler)Delegate.Remove((Delegate)this.m_eventViewPress, (Delegate)value);
			}
		}

		public virtual void raise_OnViewPress(String displayName, String typeName, Int32 button, Int32 x, Int32 y)
		{
			ViewPressEventHandler handler = this.m_eventViewPress;
			if (handler != null)
			{
				handler(displayName, typeName, button, x, y);
			}
		}

		/// <summary>
		/// Notifies the container that the mouse button has been released in a 3D window. 
		/// Use ViewReleaseEventHandler.
		/// </summary>
		public virtual event ViewReleaseEventHandler OnViewRelease
		{
			add
			{
				this.m_eventViewRelease = (ViewReleaseEventHandler)Delegate.Combine((Delegate)this.m_eventViewRelease, (Delegate)value);
			}
			remove
			{
				this.m_eventViewRelease = (ViewReleaseEventHandler)Delegate.Remove((Delegate)this.m_eventViewRelease, (Delegate)value);
			}
		}

		public virtual void raise_OnViewRelease(String displayName, String typeName, Int32 x, Int32 y)
		{
			ViewReleaseEventHandler handler = this.m_eventViewRelease;
			if (handler != null)
			{
				handler(displayName, typeName, x, y);
			}
		}

		/// <summary>
		/// Notifies the container that the pointing device has been moved while the left mouse button was down in a 3D window. 
		/// Use ViewDragEventHandler.
		/// </summary>
		/// <param name="x">Horizontal position of the pointing device in container co-ordinates</param>
		/// <param name="y">Vertical position of the pointing device in container co-ordinates</param>
		public virtual event ViewDragEventHandler OnViewDrag
		{
			add
			{
				this.m_eventViewDrag = (ViewDragEventHandler)Delegate.Combine((Delegate)this.m_eventViewDrag, (Delegate)value);
			}
			remove
			{
				this.m_eventViewDrag = (ViewDragEventHandler)Delegate.Remove((Delegate)this.m_eventViewDrag, (Delegate)value);
			}
		}

		public virtual void raise_OnViewDrag(String displayName, String typeName, Int32 x, Int32 y)
		{
			ViewDragEventHandler handler = this.m_eventViewDrag;
			if (handler != null)
			{
				handler(displayName, typeName, x, y);
			}
		}

		#endregion

		public virtual IRenderer Renderer
		{
			get
			{
				return this.m_renderer;
			}
		}

		#region SimulatedMouse Controls

		public virtual void ZoomIn()
		{
			// Read-modify-write: the camera is fetched from Matrix, one component is changed, and
			// the object is assigned back so the Matrix setter receives it. With a Distance of 50
			// and an m_stepZoom of 5, ZoomIn leaves 45 and ZoomOut 55; no bound is applied here,
			// so repeated ZoomIn can take Distance to zero or below.
			IView3DData camera = Matrix;
			camera.Distance -= this.m_stepZoom;
			Matrix = camera;
		}

		public virtual void ZoomOut()
		{
			IView3DData camera = Matrix;
			camera.Distance += this.m_stepZoom;
			Matrix = camera;
		}

		public virtual void RotateLeft()
		{
			IView3DData camera = Matrix;
			// RotateLeft adds m_stepRotation to RotateZ and RotateRight subtracts it; RotateUp and
			// RotateDown follow the same sign rule on RotateX.
			camera.RotateZ += this.m_stepRotation;
			Matrix = camera;
		}

		public virtual void RotateRight()
		{
			IView3DData camera = Matrix;
			camera.RotateZ -= this.m_stepRotation;
			Matrix = camera;
		}

		public virtual void RotateUp()
		{
			IView3DData camera = Matrix;
			camera.RotateX += this.m_stepRotation;
			Matrix = camera;
		}

		public virtual void RotateDown()
		{
			IView3DData camera = Matrix;
			camera.RotateX -= this.m_stepRotation;
			Matrix = camera;
		}

		public virtual void MoveForward()
		{
			IView3DData camera = Matrix;
			// Forward and backward move along TranslateY, left and right along TranslateX with
			// left negative, and up and down along TranslateZ, each by m_step.
			camera.TranslateY += this.m_step;
			Matrix = camera;
		}

		public virtual void MoveBackward()
		{
			IView3DData camera = Matrix;
			camera.TranslateY -= this.m_step;
			Matrix = camera;
		}

		public virtual void MoveLeft()
		{
			IView3DData camera = Matrix;
			camera.TranslateX -= this.m_step;
			Matrix = camera;
		}

		public virtual void MoveRight()
		{
			IView3DData camera = Matrix;
			camera.TranslateX += this.m_step;
			Matrix = camera;
		}

		public virtual void MoveUp()
		{
			IView3DData camera = Matrix;
			camera.TranslateZ += this.m_step;
			Matrix = camera;
		}

		public virtual void MoveDown()
		{
			IView3DData camera = Matrix;
			camera.TranslateZ -= this.m_step;
			Matrix = camera;
		}

		#endregion

		#region Background Color

		public virtual Color BackgroundColor
		{
			get
			{
				return this.m_backgroundColor;
			}
		}

		#endregion

		/// <summary>
		/// Two wrappers count as the same view when they hold the same native pointer, even if they
		/// are different MView objects. The argument must be an MView: any other IMView3D
		/// implementation makes the cast throw InvalidCastException, and null throws
		/// NullReferenceException.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool IsSameAs(IMView3D view)
		{
			return ((MView)view).m_Proxy == this.m_Proxy;
		}

		/// <summary>
		/// Forwards to raise_OnUserHasModifiedCamera, so subscribers of OnUserHasModifiedCamera are
		/// notified.
		/// </summary>
		public virtual void Fire_UserHasModifiedCamera()
		{
			this.raise_OnUserHasModifiedCamera();
		}

		#region IDisposable Members

		/// <summary>
		/// Returns the raw native pointer as stored, with no check or reference counting in this
		/// method.
		/// </summary>
		unsafe public FENRATRA.Talnedor.Interfaces.IView* get()
		{
			return this.m_Proxy;
		}

		/// <summary>
		/// Only the disposing path calls DestroyView; a call with false does nothing, so native
		/// teardown depends on an explicit Dispose call.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DestroyView();
			}
		}
		/// <summary>
		/// Runs the cleanup with disposing true, then suppresses finalization for this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
