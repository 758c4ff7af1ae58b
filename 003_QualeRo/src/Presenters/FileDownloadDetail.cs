/*
 * A data-grid row that can be ticked for download. A bound command copies the checkbox state into
 * IsSelected, which raises change notification, then invokes OnObjectSelectionChanged so the owner
 * can react.
 */
using QualeRo.Views;
using System;
using System.Windows.Input;

namespace QualeRo.Presenters
{
    internal class FileDownloadDetail : DataGridObjectDetail
    {
        private bool _isSelected;
        private RelayCommand _objectSelectChangedCommand;

        public Action OnObjectSelectionChanged { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public ICommand ObjectSelectChangedCommand { get
            {
                // Created on first read and reused afterwards; its can-execute check always
                // returns true.
                if (_objectSelectChangedCommand == null)
                    _objectSelectChangedCommand = new RelayCommand(x => true, (x) =>
                    {
                        // The parameter must be a boxed bool; null or any other type throws before
                        // the callback runs.
                        IsSelected = (bool)x;
                        OnObjectSelectionChanged?.Invoke();
                        return;
                    });

                return _objectSelectChangedCommand;
            } }
    }
}
