/*
 * Common base for the view models: it raises PropertyChanged for data binding and keeps one click
 * flag that subclasses check with CanClick and switch off while an action runs, so repeated taps
 * are ignored. OnAppearing turns clicks back on whenever a page shows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Renrotix.Presentacion.ModeloVista
{
  public class BaseModeloVista : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public void SetValue<T>(ref T backingField, T value,
      [CallerMemberName] string propertyName = "")
    {
      // Equal values return early, so no notification is raised and bindings are not refreshed.
      if (EqualityComparer<T>.Default.Equals(backingField, value))
      {
        return;
      }

      backingField = value;
      OnPropertyChanged(propertyName);
    }

    bool _canClick = true;

    public bool CanClick()
    {
      return _canClick;
    }

    public void EnableClick()
    {
      _canClick = true;
    }

    public void DisableClick()
    {
      _canClick = false;
    }

    public virtual void OnAppearing()
    {
      EnableClick();
    }
  }
}
