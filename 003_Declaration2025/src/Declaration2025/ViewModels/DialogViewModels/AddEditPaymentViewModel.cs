/*
 * Backs a dialog that creates or edits one payment and hands the result back through the window's
 * close value. Each constructor takes the dialog window, and one of them also takes an existing
 * payment to prefill the fields. The bound date is held inside the 2025 range. Confirming builds a
 * new PaymentObject from the current fields and closes the window with it; cancelling closes the
 * window with no result.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Windows.Input;
using Declaration2025.input_classes;
using Avalonia.Styling;

namespace Declaration2025.ViewModels.DialogViewModels
{
    public class AddEditPaymentViewModel : ReactiveObject
    {
        private readonly Window _window;

        /// <summary>
        /// The new-payment constructor leaves this default in place, so a new payment starts on 1
        /// January 2025.
        /// </summary>
        private DateTime _paymentDate = new DateTime(2025, 01, 01);
        /// <summary>
        /// Upper and lower bounds used to clamp PaymentDate.
        /// </summary>
        private DateTime maxd = new DateTime(2025, 12, 31, 23, 59, 59);
        private DateTime mind = new DateTime(2025, 1, 1);
        public ICommand AddItemCommand { get; }
        public ICommand CloseCommand { get; }

        private decimal? _paymentSum;

        public AddEditPaymentViewModel(Window window, PaymentObject pay)
        {
            _window = window;
            _paymentSum = pay.PaymentSum;
            // The field is set directly, so an existing payment's date is kept as is, even outside
            // the clamp bounds.
            _paymentDate = pay.PaymentDate;
            AddItemCommand = ReactiveCommand.Create(AddItem);
            CloseCommand = ReactiveCommand.Create(Close);


        }

        public AddEditPaymentViewModel(Window window)
        {
            _window = window;
            _paymentSum = null;

            AddItemCommand = ReactiveCommand.Create(AddItem);
            CloseCommand = ReactiveCommand.Create(Close);


        }

        public DateTime PaymentDate
        {
            get
            {
                return _paymentDate;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected, e.g. 5 March 2026 becomes
                // 31 December 2025 23:59:59.
                if (value > maxd)
                    value = maxd;
                if (value < mind)
                    value = mind;

                this.RaiseAndSetIfChanged(ref _paymentDate, value);
            }
        }
        public decimal? PaymentSum { get => _paymentSum; set => this.RaiseAndSetIfChanged(ref _paymentSum, value); }

        private void AddItem()
        {
            
            PaymentObject payment = new PaymentObject();
            // An empty sum is stored as 0.
            payment.PaymentSum = this.PaymentSum.GetValueOrDefault();
            payment.PaymentDate = this.PaymentDate;
     
           
            // Closing with the new object gives the window's caller the entered payment; the
            // object passed to the edit constructor is not modified.
            _window.Close(payment);
        }

        private void Close()
        {
            // Closing without a value gives the caller no payment.
            _window.Close();
        }
    }
}
