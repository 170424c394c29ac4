using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalbeTro.Utils
{
    /// <summary>
    ///  Контейнер просто для вспомогательных методов работы с объектами.
    /// </summary>
    public static class ObjectExtensions {
      /// <summary>
      ///  Вспомогательный исходящий объект в котором может зарегистрироваться binding.
      /// </summary>
      private static readonly DummyDependencyObject Dummy = new DummyDependencyObject();

      /// <summary>
      ///  Немного привязанного объекта, используемую для установки привязки.
      /// </summary>
      private class DummyDependencyObject: DependencyObject {
        /// <summary>
        /// Регистрируем зависимость
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(DummyDependencyObject));
      }

    /// <summary>
    ///  Метод расширения - Вспомогательный способ получить значение свойства, используем отложенную привязку.
    /// </summary>
    /// <param name="self">Расширяемый объект</param>
    /// <param name="propertyPath">Свойство.</param> 
    public static object GetValue(this object self, string propertyPath) {
      // The shared Dummy object gets a binding to the given path on self, so the path is resolved
      // the same way XAML would resolve it.
      var binding = new Binding(propertyPath) { Mode = BindingMode.OneWay, Source = self };
      // The binding must be attached before the read below, because the value is only produced
      // through it.
      BindingOperations.SetBinding(Dummy, DummyDependencyObject.ValueProperty, binding);
      object value = Dummy.GetValue(DummyDependencyObject.ValueProperty);
      // Clearing the binding before returning keeps the shared Dummy from holding on to self and
      // leaves it empty for the next call.
      BindingOperations.ClearBinding(Dummy, DummyDependencyObject.ValueProperty);
      return value;
    }

    /// <summary>
    ///  Используем для установки значению объекта по отложенной привязки.
    /// </summary>
    /// <param name="self">Расширяемый объект</param>
    /// <param name="propertyPath">Свойство.</param> 
    /// <param name="value">Устанавливаемое значение</param>
    public static void SetValue(this object self, string propertyPath, object value) {
      // OneWayToSource sends only the Dummy's value into self's property. It never copies the
      // source value back.
      var binding = new Binding(propertyPath) { Mode = BindingMode.OneWayToSource, Source = self };
      BindingOperations.SetBinding(Dummy, DummyDependencyObject.ValueProperty, binding);
      // This write is what reaches self. It only works while the binding from the previous line is
      // attached.
      Dummy.SetValue(DummyDependencyObject.ValueProperty, value);
      // Clearing the binding lets later calls start from a Dummy with no binding attached.
      BindingOperations.ClearBinding(Dummy, DummyDependencyObject.ValueProperty);
    }

    /// <summary>
    /// Ищет среди дочерних элементов визуального объекта элемент заданного типа и с определённым именем.
    /// </summary>
    /// <typeparam name="T">Тип искомого элемента</typeparam>
    /// <param name="parent">Элемент, чьи дочерние элементы проверяются</param>
    /// <param name="childName">Имя искомого дочернего элемента. Опционально</param>
    /// <returns>Найдённый элемент. В случае неудачи возвращает null</returns>
    public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject {
      // Undesirable case
      if (parent == null) { return null; }

      T foundChild = null;
      // This is a depth-first search in child order, and the first match wins.
      var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
      for (var i = 0; i < childrenCount; i++) {
        var child = VisualTreeHelper.GetChild(parent, i);
        // If the child is not of the required type, go deeper
        if (!(child is T)) {
          foundChild = FindChild<T>(child, childName);
          if (foundChild != null) { break; }
        }
        else if (!string.IsNullOrEmpty(childName)) {
          // Only a FrameworkElement has a Name, so any other T never matches when a name is given.
          var frameworkElement = child as FrameworkElement;
          // If the child's name is set for search
          if (frameworkElement != null && frameworkElement.Name == childName) {
            // if the child's name is of the required type, return elements..
            foundChild = (T)child;
            break;
          }
          foundChild = FindChild<T>(child, childName);
          if (foundChild != null) { break; }
        }
        else {
          // When childName is null or empty, the first T found is returned.
          foundChild = (T)child;
          break;
        }
      }

      return foundChild;
    }

    /// <summary>
    /// Поиск родительского визуального элемента заданного типа.
    /// </summary>
    /// <typeparam name="T">Целевой тип визуального элемента</typeparam>
    /// <param name="child">Текущий визуальный элемент</param>
    /// <returns>Целевой визуальный элемент, в противном случае - null</returns>
    public static T FindParent<T>(this DependencyObject child) where T : DependencyObject {
      // The search starts at the parent, so child itself is never returned, even if it is a T.
      var parentObject = VisualTreeHelper.GetParent(child);

      // Reaching the root of the visual tree without a match returns null.
      if (parentObject == null) { return null; }

      var parent = parentObject as T;
      if (parent != null) {
        return parent;
      }
      else {
        return parentObject.FindParent<T>();
      }
    }
    #region Определяем версию Framework по реестру.

    /// <summary>
    /// Reads the .NET Framework 4.x release key from the registry.
    /// </summary>
    /// <returns>release key, or 0 if it can't be read</returns>
    private static int GetFrameworkReleaseKey() {
      try {
        string subkey =
          @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
        using (Microsoft.Win32.RegistryKey ndpKey =
            Microsoft.Win32.RegistryKey.OpenBaseKey
            (Microsoft.Win32.RegistryHive.LocalMachine,
            Microsoft.Win32.RegistryView.Default).OpenSubKey(subkey)) {
          // A missing subkey gives 0. A missing "Release" value also gives 0, because
          // Convert.ToInt32(null) returns 0.
          return ndpKey != null ?
              Convert.ToInt32(ndpKey.GetValue("Release")) : 0;
        }
      }
      catch {
        // Any failure, such as no access or a value that is not a number, is reported as 0.
        return 0;
      }
    }
    public static string GetFrameworkReleaseLabel() {
      int key = GetFrameworkReleaseKey();

      // These checks are lower bounds, so the highest must come first. For example, 380000 passes
      // 379893 but not 393295 and gives "4.5.2 or later (380000)".
      if (key >= 393295)
        return string.Format("4.6 or later ({0})", key);
      if (key >= 379893)
        return string.Format("4.5.2 or later ({0})", key);
      if (key >= 378675)
        return string.Format("4.5.1 or later ({0})", key);
      if (key >= 378389)
        return string.Format("4.5 or later ({0})", key);
      // A key with a value of 0
      // will be found if the .NET Framework isn't installed.
      return string.Format("no 4.5 or later version detected ({0})", key);
    }
    #endregion
  }
}
