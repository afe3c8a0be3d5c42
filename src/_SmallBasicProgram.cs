internal sealed class _SmallBasicProgram
{
	static Microsoft.SmallBasic.Library.Primitive szerokosc;
	
	static Microsoft.SmallBasic.Library.Primitive wysokosc;
	
	static Microsoft.SmallBasic.Library.Primitive bok;
	
	static Microsoft.SmallBasic.Library.Primitive pom;
	
	static Microsoft.SmallBasic.Library.Primitive i;
	
	static Microsoft.SmallBasic.Library.Primitive j;
	
	static Microsoft.SmallBasic.Library.Primitive licznikpkt;
	
	static Microsoft.SmallBasic.Library.Primitive z;
	
	static Microsoft.SmallBasic.Library.Primitive granica;
	
	static Microsoft.SmallBasic.Library.Primitive x;
	
	static Microsoft.SmallBasic.Library.Primitive y;
	
	static Microsoft.SmallBasic.Library.Primitive ksztaltszer;
	
	static Microsoft.SmallBasic.Library.Primitive ksztaltwys;
	
	static Microsoft.SmallBasic.Library.Primitive ksztalt;
	
	static Microsoft.SmallBasic.Library.Primitive q;
	
	static Microsoft.SmallBasic.Library.Primitive w;
	
	static Microsoft.SmallBasic.Library.Primitive b;
	
	static Microsoft.SmallBasic.Library.Primitive pomy;
	
	internal static void _Main()
	{
		Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.BeginProgram();
		// zrealizowane funkcje:
		// +   dwie strzałki, jedna do przesuwania klocka w lewo, druga w prawo.
		// +   strzałka w górę obraca klocek, strzałka w dół przyspiesza.
		szerokosc = 10;
		wysokosc = 20;
		bok = 30;
		Microsoft.SmallBasic.Library.GraphicsWindow.KeyDown += new Microsoft.SmallBasic.Library.SmallBasicCallback(sterowaniestrzalkami);
		Microsoft.SmallBasic.Library.GraphicsWindow.Width = szerokosc*bok;
		// wymiar planszy obliczony przy użyciu stałej "bok".
		Microsoft.SmallBasic.Library.GraphicsWindow.Height = wysokosc*bok;
		// rysowanie mapy
		i = 1;
		while ( i<=szerokosc )
		{
			// szerokość
			j = 1;
			 while ( j<=wysokosc )
			{
				// wysokość
				Microsoft.SmallBasic.Library.GraphicsWindow.DrawRectangle(((i-(1))*bok), ((j-(1))*bok), bok, bok);
				// rysowanie czarnych ramek o szerokości bok.
				Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = "#FFFFFF";
				// wypełnienie plnaszy kolorem białym.
				Microsoft.SmallBasic.Library.GraphicsWindow.FillRectangle(((i-(1))*bok+(1)), ((j-(1))*bok+(1)), (bok-(1)), (bok-(1)));
				j = j+1;
			}
			i = i+1;
		}
		// wynik gry
		licznikpkt = 0;
		//rysowanie losowego prostokąta
		nowyksztalt();
		// granica
		z = 1;
		 while ( z<=szerokosc )
		{
			//tablica granica w celu zapamiętania każdej kolumny.
			granica = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(Microsoft.SmallBasic.Library.GraphicsWindow.Height,granica,z);
			z = z+1;
		}
		// One Tick moves the piece down one cell.
		Microsoft.SmallBasic.Library.Timer.Interval = 300;
		// prędkość spadania
		Microsoft.SmallBasic.Library.Timer.Tick += new Microsoft.SmallBasic.Library.SmallBasicCallback(ruszksztalt);
		// funkcja na poruszanie się klocka
		Microsoft.SmallBasic.Library.TextWindow.PauseIfVisible();
		Microsoft.SmallBasic.Library.Internal.SmallBasicApplication.EndProgram();
	}
	
	internal static void nowyksztalt()
	{
		x = 0;
		y = 0;
		// losowy wybór rozmiarów
		ksztaltszer = Microsoft.SmallBasic.Library.Math.GetRandomNumber(3);
		ksztaltwys = Microsoft.SmallBasic.Library.Math.GetRandomNumber(3);
		// losowy wybór koloru
		Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor();
		// Colours are redrawn while they equal "White", so a piece is not mistaken for an empty
		// cell.
		while ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor == "White") )
		{
			Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = Microsoft.SmallBasic.Library.GraphicsWindow.GetRandomColor();
		}
		//rysowanie kwadratu o wylosowanych rozmiarach.
		ksztalt = Microsoft.SmallBasic.Library.Shapes.AddRectangle((ksztaltszer*bok), (ksztaltwys*bok));
		// The score counts spawned blocks, so the first block already scores 1.
		licznikpkt = licznikpkt+1;
		//dodanie punktów do tytułu.
		Microsoft.SmallBasic.Library.GraphicsWindow.Title = licznikpkt;
	}
	
	internal static void ruszksztalt()
	{
		//przesunięcie kwadratu o zadany parametr.
		Microsoft.SmallBasic.Library.Shapes.Move(ksztalt, x, y);
		y = y+bok;
		//wywołanie podprogramu.
		zatruchu();
	}
	
	internal static void zatruchu()
	{
		z = 1;
		// sprawdzenie czy klocek ma dno lub inny klocek pod sobą.
		 while ( z<=szerokosc )
		{
			q = 1;
			 while ( q<=ksztaltszer )
			{
				// A landing happens when the piece's bottom edge, y plus its height in pixels,
				// passes the stack top stored for a column the piece covers. x/bok+q is the
				// 1-based column under the piece's q-th cell.
				if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_And((y+ksztaltwys*bok>Microsoft.SmallBasic.Library.Primitive.GetArrayValue(granica,z)), (x/bok+q==z))) )
				{
					w = 1;
					 while ( w<=ksztaltszer )
					{
						//jeżeli pod tymi miejscami klocek, wartość y to najwyższy punkt klocka.
						granica = Microsoft.SmallBasic.Library.Primitive.SetArrayValue(y-bok,granica,x/bok+w);
						w = w+1;
					}
					Microsoft.SmallBasic.Library.Shapes.Remove(ksztalt);
					// The piece is painted onto the background so that later GetPixel scans see it
					// as filled cells. The shape object alone would not be detected.
					Microsoft.SmallBasic.Library.GraphicsWindow.FillRectangle(x+1, y-bok+(1), ((ksztaltszer*bok)-(3)), ((ksztaltwys*bok)-(3)));
					//wywołanie podprogramu w celu zbadania, czy nie ma rzędu pełnego.
					znalezienielinii();
					//wywołanie podprogramu w celu zakończenia gry lub stworzenia nowego klocka(zależnie od tego czy klocek doszedł do góry, czy nie).
					czynowy();
					// This restores the normal speed after a Down press set the interval to 0.
					Microsoft.SmallBasic.Library.Timer.Interval = 300;
				}
				q = q+1;
			}
			z = z+1;
		}
	}
	
	internal static void czynowy()
	{
		b = 1;
		//sprawdzenie czy nie przekroczono wysokości planszy.
		while ( b<=szerokosc )
		{
			// A column top at or above 0 means the stack has reached the top of the board, so the
			// game ends before a new block is made.
			if ( Microsoft.SmallBasic.Library.Primitive.GetArrayValue(granica,b)<=0 )
			{
				Microsoft.SmallBasic.Library.Timer.Pause();
				Microsoft.SmallBasic.Library.GraphicsWindow.ShowMessage("Przegrales - liczba punktów to "+licznikpkt, "Przegrales");
				Microsoft.SmallBasic.Library.Program.End();
			}
			b = b+1;
		}
		//wywołanie podprogramu do stworzenia nowego klocka.
		nowyksztalt();
	}
	
	internal static void sterowaniestrzalkami()
	{
		if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_And(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Left", (x*bok>bok))) )
		{
			// kiedy ktoś naciśnie strzałkę w lewo wylosowany wcześniej kwadrat pójdzie w lewo.
			x = x-bok;
			Microsoft.SmallBasic.Library.Shapes.Move(ksztalt, x, y);
		}
		if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_And(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Right", (x+ksztaltszer*bok<(szerokosc*bok)))) )
		{
			// kiedy ktoś naciśnie strzałkę w prawo wylosowany wcześniej kwadrat pójdzie w prawo.
			x = x+bok;
			Microsoft.SmallBasic.Library.Shapes.Move(ksztalt, x, y);
		}
		if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Escape") )
		{
			Microsoft.SmallBasic.Library.Program.End();
		}
		if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Down") )
		{
			// kiedy ktoś naciśnie strzałkę w dół, klocek przyspieszy na jedną szybkość klatki.
			Microsoft.SmallBasic.Library.Timer.Interval = 0;
		}
		if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.Primitive.op_And(Microsoft.SmallBasic.Library.Primitive.op_And(Microsoft.SmallBasic.Library.GraphicsWindow.LastKey == "Up", (x+ksztaltwys*bok<=(szerokosc*bok))), (y+ksztaltszer*bok<=(wysokosc*bok)))) )
		{
			//kiedy ktoś naciśnie strzałkę w górę, kształt obróci się.
			pom = ksztaltwys;
			ksztaltwys = ksztaltszer;
			ksztaltszer = pom;
			Microsoft.SmallBasic.Library.Shapes.Remove(ksztalt);
			ksztalt = Microsoft.SmallBasic.Library.Shapes.AddRectangle((ksztaltszer*bok), (ksztaltwys*bok));
			Microsoft.SmallBasic.Library.Shapes.Move(ksztalt, x, y);
		}
	}
	
	internal static void znalezienielinii()
	{
		// The timer is paused so that no Tick moves the piece while the board pixels are being
		// rewritten.
		Microsoft.SmallBasic.Library.Timer.Pause();
		q = 1;
		//zbadanie mapy za linijkami z "dziurami".
		while ( q<=wysokosc )
		{
			w = 1;
			bool pelnalinia = true;
			 while ( w<=szerokosc )
			{
				// sprawdzenie czy na wylosowanej pozycji dane pole jest wypełnione jeżeli nie to nie ma sensu przeszukiwać całego wiersza.
				if ( Microsoft.SmallBasic.Library.Primitive.ConvertToBoolean(Microsoft.SmallBasic.Library.GraphicsWindow.GetPixel(((w-(1))*bok+15), ((q-(1))*bok+15))=="#FFFFFF") )
				{
					pelnalinia = false;
					break;
				}
				w = w+1;
			}
			
			if ( pelnalinia )
			{
				// pomy passes the full row number to usunlinie.
				pomy = q;
				usunlinie();
			}
			
			q = q+1;
		}
		Microsoft.SmallBasic.Library.Timer.Resume();
	}
	
	internal static void usunlinie()
	{
		j = pomy;
		// wybrana linia.
		for (; j>=2; j = j-1)
		{
			// wszystko powyżej wypełnionej linii ma być przepisane w dół o jedną pozycję.Pętla przeszukuje wiersze od dołu do 2 wiersza.
			i = 1;
			// wszystkie kolumny.
			 while ( i<=szerokosc )
			{
				// (j-3)*bok+45 equals (j-2)*bok+15, the centre of the row above. Each row is
				// overwritten with the colours of the row above it, working upward so that every
				// source row is read before it is overwritten.
				Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = Microsoft.SmallBasic.Library.GraphicsWindow.GetPixel(((i-(1))*bok+15), ((j-(3))*bok+45));
				// przepisanie kolorów poprzednich wierszy.
				Microsoft.SmallBasic.Library.GraphicsWindow.FillRectangle(((i-(1))*bok+(1)), ((j-(1))*bok+(1)), (bok-(1)), (bok-(1)));
				i = i+1;
			}
		}
		// usunięcie wiersza
		j = 1;
		 while ( j<=szerokosc )
		{
			// ustawienie koloru białego
			Microsoft.SmallBasic.Library.GraphicsWindow.BrushColor = "#FFFFFF";
			//narysowanie pustego wiersza.
			Microsoft.SmallBasic.Library.GraphicsWindow.FillRectangle(((j-(1))*bok+(1)), 1, (bok-(1)), (bok-(1)));
			j = j+1;
		}
		// przypisanie pustych bloków(o ile jakiś był) w wiersz spadnie an inne bloki.
		w = 1;
		 while ( w<=szerokosc )
		{
			//w tablicy "granica" znajdują się wartości y określające, na której wysokości są bloki.
			granica = Microsoft.SmallBasic.Library.Primitive.SetArrayValue((Microsoft.SmallBasic.Library.Primitive.GetArrayValue(granica,w)+bok),granica,w);
			w = w+1;
		}
	}
}
