// Stand-in for the parts of Microsoft.Xaml.Behaviors.WinUI.Managed (namespace Microsoft.Xaml.Interactivity)
// that the generation-11 XAML uses: the Interaction.Behaviors attached collection and Behavior<T>.
// The package is not on the package registry this project builds from. Written from its users
// (AlbeNex.LR.Toolkit11's ShellPage.xaml and AlbeNex.LR.UI11's NavigationViewHeaderBehavior); WinUI underneath.
using Microsoft.UI.Xaml;

namespace Microsoft.Xaml.Interactivity
{
    /// <summary>A behaviour attached to one element.</summary>
    public interface IBehavior
    {
        DependencyObject? AssociatedObject { get; }
        void Attach(DependencyObject associatedObject);
        void Detach();
    }

    /// <summary>A behaviour of elements of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : DependencyObject, IBehavior where T : DependencyObject
    {
        public T? AssociatedObject { get; private set; }

        DependencyObject? IBehavior.AssociatedObject => AssociatedObject;

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T)associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    /// <summary>The behaviours of one element; a behaviour added to it is attached to that element.</summary>
    public sealed class BehaviorCollection : DependencyObjectCollection
    {
        private DependencyObject? _owner;

        public BehaviorCollection()
        {
            VectorChanged += (_, _) => AttachAll();
        }

        internal void AttachTo(DependencyObject owner)
        {
            _owner = owner;
            AttachAll();
        }

        private void AttachAll()
        {
            if (_owner is null) return;
            foreach (var item in this)
                if (item is IBehavior behavior && behavior.AssociatedObject is null)
                    behavior.Attach(_owner);
        }
    }

    /// <summary>The attached Behaviors property (Interaction.Behaviors in XAML).</summary>
    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.AttachTo(obj);
            }
            return behaviors;
        }

        public static void SetBehaviors(DependencyObject obj, BehaviorCollection value)
        {
            obj.SetValue(BehaviorsProperty, value);
            value.AttachTo(obj);
        }
    }
}
